using System.Collections.Generic;

/// <summary>The overworld's dungeons by ID.</summary>
public class DungeonManager
{
	public Dictionary<int, Dungeon> dungeons = new Dictionary<int, Dungeon>();

	/// <summary>Null when there is none of that ID.</summary>
	public Dungeon GetDungeon(int id)
	{
		Dungeon dungeon;
		return dungeons.TryGetValue(id, out dungeon) ? dungeon : null;
	}
}
