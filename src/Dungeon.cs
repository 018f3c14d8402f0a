using System.Collections.Generic;

/// <summary>
/// A dungeon: its data, the script that runs it, its rooms (a tree from the entry room, rooms[0];
/// each room a world of its own, roomID its index) and the overworld placeable it is entered by.
/// </summary>
public class Dungeon
{
	public int ID;
	public DungeonData Data;
	public DungeonScript script;
	public System.Random rand;
	public Placeable entrance;
	public List<DungeonRoom> rooms = new List<DungeonRoom>();
	public DungeonRoom deepestRoom;
	/// <summary>Whether doors may lead to their rooms in shuffled order; this build keeps them in order.</summary>
	public bool randomizeDoors = true;

	public int RoomCount
	{
		get { return rooms.Count; }
	}

	public DungeonRoom DeepestRoom
	{
		get { return deepestRoom; }
	}

	/// <summary>A room of that kind behind the next free door of parent (null: the entry room).</summary>
	public DungeonRoom AddRoom(DungeonRoom parent, RoomInfo info)
	{
		DungeonRoom room = new DungeonRoom { roomID = rooms.Count, roomInfo = info, parent = parent, depth = parent == null ? 0 : parent.depth + 1 };
		if (parent != null)
			parent.children.Add(room);
		rooms.Add(room);
		if (deepestRoom == null || room.depth > deepestRoom.depth)
			deepestRoom = room;
		return room;
	}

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
