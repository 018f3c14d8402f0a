/// <summary>
/// The pod a player is bound to and respawns at; it holds the player's cryorods.
/// </summary>
[FactoryAttribute("Placeables", "Cryopod")]
public class Cryopod : PlaceableScript
{
	public int Rods;

	public override void OnInit()
	{
		Rods = placeable.data.GetCustomInt("rods");
	}
}
