using System.Collections.Generic;

/// <summary>
/// A room of a dungeon: its kind, the world it is, its loot table, its place in the tree (door 0
/// leads to parent, door i to children[i - 1]) and what happened in it (customData: a beaten
/// boss's mark, a gate's lever count).
/// </summary>
public class DungeonRoom
{
	public int roomID;
	public int worldID;
	public string lootTable;
	public RoomInfo roomInfo;
	public int depth;
	public DungeonRoom parent;
	public List<DungeonRoom> children = new List<DungeonRoom>();
	public CustomData customData = new CustomData();
}
