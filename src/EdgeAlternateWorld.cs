using LitJson;

/// <summary>
/// A world apart from the overworld (a dungeon or instance), with its own rules in worldData.
/// </summary>
public class EdgeAlternateWorld : EdgeDynamicWorld
{
	public AlternateWorldData worldData = new AlternateWorldData();
	/// <summary>The dungeon this world is a room of (0: none), from the world file's "dungeonID".</summary>
	public int dungeonID;
	/// <summary>Which room of its dungeon it is ("roomID").</summary>
	public int roomID;

	public EdgeAlternateWorld()
	{
	}

	/// <summary>Reads the world file, plus "allowPIOS" (true when absent).</summary>
	public override void LoadJson(JsonData json, Database database)
	{
		base.LoadJson(json, database);
		bool flag;
		if (TangibleData.getBoolean(json, "allowPIOS", out flag))
			worldData.allowPIOS = flag;
		TangibleData.getInt(json, "dungeonID", out dungeonID);
		TangibleData.getInt(json, "roomID", out roomID);
	}
}
