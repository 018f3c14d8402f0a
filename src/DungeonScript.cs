/// <summary>
/// How a dungeon runs ([Factory("Dungeons", name)], named by its data's "script"): it lays out the
/// rooms from the entry room (Generate, then calls dungeonReady), hears of players entering rooms
/// (before they arrive) and leaving, of its rooms' messages (levers, consoles), and is updated
/// each frame. Every hook does nothing by default.
/// </summary>
public class DungeonScript
{
	public virtual void Generate(Dungeon dungeon, DungeonRoom rootRoom, OnDungeonReady dungeonReady)
	{
		dungeonReady(dungeon.ID);
	}

	public virtual void EnterRoom(Dungeon dungeon, PlayerEntity player, DungeonRoom room, byte targetDoorID) { }
	public virtual void LeaveDungeon(Dungeon dungeon, PlayerEntity player) { }
	/// <summary>A placeable of the room sent a message; what the result means is up to the script.</summary>
	public virtual bool ReceiveRoomMessage(Dungeon dungeon, byte roomID, string message) { return false; }
	public virtual void Update(Dungeon dungeon) { }
}
