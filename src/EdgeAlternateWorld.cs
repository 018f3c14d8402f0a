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
	/// <summary>The world file's "customData" (a dungeon script's rules).</summary>
	public CustomData customData = new CustomData();
	/// <summary>The sky shown and how fast it scrolls (art is not drawn in this build).</summary>
	public string customSky;
	public UnityEngine.Vector2 skyMove;

	public EdgeAlternateWorld()
	{
	}

	/// <summary>Reads the world file, plus "allowPIOS" (true when absent).</summary>
	public override void LoadJson(JsonData json, Database database)
	{
		base.LoadJson(json, database);
		bool allowPIOS;
		if (TangibleData.getBoolean(json, "allowPIOS", out allowPIOS))
			worldData.allowPIOS = allowPIOS;
		TangibleData.getInt(json, "dungeonID", out dungeonID);
		TangibleData.getInt(json, "roomID", out roomID);
		if (json.ContainsKey("customData"))
			foreach (string key in json["customData"].Keys)
			{
				JsonData value = json["customData"][key];
				customData.set(key, value.IsString ? (object)(string)value : value.IsBoolean ? (object)(bool)value : double.Parse(value.ToJson(), System.Globalization.CultureInfo.InvariantCulture));
			}
	}

	/// <summary>Plays the sound of that GUID at x, y.</summary>
	public void PlaySound(string sound, float x, float y)
	{
		gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(sound), new UnityEngine.Vector2(x, y));
	}

	public void SetCustomSky(string sky)
	{
		customSky = sky;
	}

	public void SetSkyMove(float x, float y)
	{
		skyMove = new UnityEngine.Vector2(x, y);
	}
}
