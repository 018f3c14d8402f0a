/// <summary>
/// A lever or console of a dungeon room: activated, it sends its message (customData "message",
/// "TryGate" by default) to the dungeon's script (ReceiveRoomMessage).
/// </summary>
[Factory("Placeables", "DungeonLever")]
public class DungeonLever : PlaceableScript
{
	public override void OnActivate(PlayerEntity activator)
	{
		EdgeAlternateWorld world = placeable.world as EdgeAlternateWorld;
		Dungeon dungeon = world != null ? EGame.i.getOverworld().dungeonManager.GetDungeon(world.dungeonID) : null;
		if (dungeon == null)
			return;
		dungeon.script.ReceiveRoomMessage(dungeon, (byte)world.roomID, placeable.customData.getString("message", "TryGate"));
	}
}
