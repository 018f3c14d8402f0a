using System;
using LitJson;

/// <summary>
/// The data of a placeable: its size in tiles, the script that runs it (Factory "Placeables"),
/// its sounds and its station properties.
/// </summary>
[FactoryAttribute("Tangibles", "placeable")]
public class PlaceableData : TangibleData
{
	public int width = 1;
	public int height = 1;
	public string placeableScript;
	public string activateSound = string.Empty;
	public string deactivateSound = string.Empty;
	public bool recoverable = true;
	public bool needUpdate;
	public string[] properties = new string[0];
	/// <summary>The tangible of its PIOS power node (empty: it needs no power).</summary>
	public string powerNodeGUID = string.Empty;
	/// <summary>The names of its animations (Placeable.animations).</summary>
	public string[] animations = new string[0];

	public PlaceableData(JsonData data) : base(data)
	{
		int value;
		if(getInt(data, "width", out value)) width = value;
		if(getInt(data, "height", out value)) height = value;
		getString(data, "placeableScript", out placeableScript);
		string sound;
		if(getString(data, "activateSound", out sound)) activateSound = sound;
		if(getString(data, "deactivateSound", out sound)) deactivateSound = sound;
		bool isRecoverable;
		if(getBoolean(data, "recoverable", out isRecoverable)) recoverable = isRecoverable;
		string list;
		if(getString(data, "properties", out list)) {
			properties = list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}
		if(getString(data, "animations", out list)) animations = list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		if(getString(data, "powerNodeGUID", out list)) powerNodeGUID = list;
	}

	/// <summary>Whether the player may place it at tile (x, y) of that world (beyond the tiles being free).</summary>
	public virtual bool CanPlace(PlayerEntity placer, EdgeDynamicWorld world, int x, int y)
	{
		return true;
	}

	public bool HasProperty(string property)
	{
		return Array.IndexOf(properties, property) >= 0;
	}
}
