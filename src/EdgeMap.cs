/// <summary>
/// The map of a world that its renderers read: for now, which biome each point is in.
/// </summary>
public class EdgeMap
{
	public EdgeWorld world;
	public BiomeMapping biomeMapping;

	public EdgeMap(EdgeWorld world, Biome biome)
	{
		this.world = world;
		this.biomeMapping = new BiomeMapping(world.width, biome);
	}
}
