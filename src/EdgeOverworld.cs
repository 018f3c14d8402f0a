using System.Collections.Generic;

/// <summary>
/// The main world of a game, with its players and a day of 96 quarter-hours.
/// </summary>
public class EdgeOverworld : EdgeDynamicWorld
{
	/// <summary>Game seconds a quarter-hour lasts (a day is 96 of them, 24 minutes).</summary>
	public const double QuarterHourLength = 15.0;

	/// <summary>The players in this world; whoever adds a player adds it here too.</summary>
	public List<PlayerEntity> players = new List<PlayerEntity>();

	/// <summary>The quarter-hour of the day at game time 0.</summary>
	public int startQuarterHour = 24;

	/// <summary>Its NPCs (EGame makes it once the world is loaded).</summary>
	public NPCManager npcManager;
	public DungeonManager dungeonManager = new DungeonManager();
	/// <summary>The schematics the whole colony has learnt (the world file's "globalSchematics" GUIDs).</summary>
	public List<SchematicData> globalSchematics = new List<SchematicData>();

	public EdgeOverworld()
	{
	}

	/// <summary>Loads a world file (the format of EdgeDynamicWorld.Load) as an overworld.</summary>
	public static new EdgeOverworld Load(string path)
	{
		return Load(path, EGame.i != null ? EGame.i.getDatabase() : null);
	}

	public static new EdgeOverworld Load(string path, Database database)
	{
		EdgeOverworld world = new EdgeOverworld();
		world.LoadJson(ReadWorldFile(path), database);
		return world;
	}

	public override void LoadJson(LitJson.JsonData json, Database database)
	{
		base.LoadJson(json, database);
		for (int i = 0; json.ContainsKey("globalSchematics") && i < json["globalSchematics"].Count; i++)
		{
			SchematicData schematic = database != null ? database.getTangible<SchematicData>((string)json["globalSchematics"][i]) : null;
			if (schematic != null)
				globalSchematics.Add(schematic);
		}
	}

	/// <summary>A player leaving the world leaves players too.</summary>
	public override void removeEntity(Entity e)
	{
		base.removeEntity(e);
		PlayerEntity player = e as PlayerEntity;
		if (player != null)
			players.Remove(player);
	}

	/// <summary>The quarter-hour of the day now, 0 to 95 (0 is midnight).</summary>
	public int getQuarterHour()
	{
		double time = gc.system != null ? gc.system.Time : 0.0;
		long quarter = (long)(time / QuarterHourLength) + startQuarterHour;
		return (int)(quarter % 96);
	}
}
