namespace Craft.Buildings
{
	/// <summary>
	/// The namespace of the game's building code, which SlotInfo and SmallRelay import; none of
	/// its classes is used by these scripts.
	/// </summary>
	static class CraftBuildings
	{
	}
}
