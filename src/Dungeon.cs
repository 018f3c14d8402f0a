using System.Collections.Generic;

/// <summary>A dungeon: its rooms, each a world of its own.</summary>
public class Dungeon
{
	public int ID;
	public List<DungeonRoom> rooms = new List<DungeonRoom>();

	/// <summary>Null when there is no room of that ID.</summary>
	public DungeonRoom getRoom(byte roomID)
	{
		return rooms.Find(r => r.roomID == roomID);
	}

	/// <summary>The loot table GUID of the room (null: none).</summary>
	public string GetRoomLootTable(int roomID)
	{
		DungeonRoom room = getRoom((byte)roomID);
		return room == null ? null : room.lootTable;
	}
}
