/// <summary>A room of a dungeon: the world it is, its loot table, and what happened in it (customData: a beaten boss's mark).</summary>
public class DungeonRoom
{
	public int roomID;
	public int worldID;
	public string lootTable;
	public CustomData customData = new CustomData();
}
