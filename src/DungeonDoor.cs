/// <summary>
/// A door of a dungeon room (customData "door": its number; 0 leads back toward the entry), or in
/// the overworld a dungeon's entrance (customData "dungeon": its data GUID). Activated, it takes
/// the player through (DungeonManager); a locked or unpowered one (a boss's WormDoor or gateway) doesn't.
/// </summary>
[Factory("Placeables", "DungeonDoor")]
public class DungeonDoor : PlaceableScript
{
	public bool Locked;

	public int DoorID
	{
		get { return (int)placeable.customData.getFloat("door", 0f); }
	}

	public override void OnActivate(PlayerEntity activator)
	{
		if (Locked || !placeable.IsPowered())
		{
			if (activator.IsLocal)
				BannerTextUIAPI.AddWarningBannerText("Locked");
			return;
		}
		DungeonManager manager = EGame.i.getOverworld().dungeonManager;
		EdgeAlternateWorld world = placeable.world as EdgeAlternateWorld;
		Dungeon dungeon = world != null ? manager.GetDungeon(world.dungeonID) : null;
		if (dungeon != null)
			manager.UseDoor(dungeon, dungeon.getRoom((byte)world.roomID), DoorID, activator);
		else
			manager.Enter(placeable, activator);
	}
}
