using LitJson;

/// <summary>
/// A world apart from the overworld (a dungeon or instance), with its own rules in worldData.
/// </summary>
public class EdgeAlternateWorld : EdgeDynamicWorld
{
	public AlternateWorldData worldData = new AlternateWorldData();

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
	}
}
