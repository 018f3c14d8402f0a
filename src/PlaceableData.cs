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

	public PlaceableData(JsonData data) : base(data)
	{
		int value;
		if(getInt(data, "width", out value)) width = value;
		if(getInt(data, "height", out value)) height = value;
		getString(data, "placeableScript", out placeableScript);
		string sound;
		if(getString(data, "activateSound", out sound)) activateSound = sound;
		if(getString(data, "deactivateSound", out sound)) deactivateSound = sound;
		bool flag;
		if(getBoolean(data, "recoverable", out flag)) recoverable = flag;
		string list;
		if(getString(data, "properties", out list)) {
			properties = list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}

	public bool HasProperty(string property)
	{
		return Array.IndexOf(properties, property) >= 0;
	}
}
