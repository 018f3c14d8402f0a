/// <summary>
/// Holder for a bunker's placeables: two outer light slots, two hatches and a platform power
/// placeable.
/// </summary>
public class OmegaBunker
{
    public Placeable[] outterLights = new Placeable[2];
    public Placeable upperHatch;
    public Placeable lowerHatch;
    public Placeable platformPower;

    public OmegaBunker()
    {
    }
}
