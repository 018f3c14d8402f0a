using System;
using System.IO;
using LitJson;

/// <summary>
/// The world save slots on the main menu: a world's save is NAME.world in the working folder (NAME
/// the world's name, beside NAME.npcs and NAME.events), the world file it was loaded from with its
/// tiles, placeables and lying items as they are now. The page calls GetWorldSaveList (the saves'
/// names) and PlayWorldSave NAME (the world from its save, the local player from its avatar save).
/// </summary>
public static class WorldSaveUIAPI
{
	public const string Extension = ".world";

	public static void Bind()
	{
		UIManager.RegisterEvent("GetWorldSaveList", new Func<string[]>(() => List(Extension)));
		UIManager.RegisterEvent("PlayWorldSave", new Action<string>((name) => {
			EGame.i.Play(name + Extension);
			EGame.i.OnUIReady();
		}));
	}

	/// <summary>The names of the saves of that extension in the working folder.</summary>
	public static string[] List(string extension)
	{
		string[] files = Directory.GetFiles(".", "*" + extension);
		for (int i = 0; i < files.Length; i++) {
			files[i] = Path.GetFileNameWithoutExtension(files[i]);
		}
		Array.Sort(files);
		return files;
	}

	/// <summary>The save of the world file when it has one, else the file.</summary>
	public static string SaveOf(string file)
	{
		string name;
		TangibleData.getString(EdgeDynamicWorld.ReadWorldFile(file), "name", out name);
		return File.Exists(name + Extension) ? name + Extension : file;
	}

	/// <summary>
	/// Writes the world's save in the form of its world file (see EdgeDynamicWorld.Load): a legend of
	/// every TerrainType, its tile rows, its placeables (each after OnPreSave, with its customData,
	/// power and links) and the items lying in it. A world the network gave is not saved.
	/// </summary>
	public static void Save(EdgeDynamicWorld world)
	{
		JsonData json = world.worldFile;
		if (json == null) {
			return;
		}
		json["legend"] = new JsonData();
		foreach (TerrainType t in Enum.GetValues(typeof(TerrainType))) {
			json["legend"][Tile((ushort)t).ToString()] = t.ToString();
		}
		json["foreground"] = Rows(world.foreground);
		json["background"] = Rows(world.background);
		json["placeables"] = JsonArray();
		foreach (Placeable p in world.placeableLayer.placeables) {
			if (p.script != null) {
				p.script.OnPreSave();
			}
			JsonData entry = Entry(p.data.guid, p.area[0].x, p.area[0].y);
			if (p.NameTag != null) {
				entry["name"] = p.NameTag;
			}
			if (p.tag != null) {
				entry["tag"] = p.tag;
			}
			entry["powered"] = p.IsPowered();
			entry["customData"] = Values(p.customData);
			entry["links"] = JsonArray();
			for (int i = 0; p.powerNode != null && i < p.powerNode.links.Count; i++) {
				var link = p.powerNode.links[i];
				JsonData to = new JsonData();
				to["output"] = link.output;
				to["to"] = world.placeableLayer.placeables.IndexOf(link.target.placeable);
				to["input"] = link.input;
				entry["links"].Add(to);
			}
			json["placeables"].Add(entry);
		}
		json["items"] = JsonArray();
		foreach (Entity e in world.entities) {
			WorldItem lying = e as WorldItem;
			if (lying != null && !lying._killed && !lying.item.isEmpty()) {
				JsonData entry = Entry(lying.item);
				entry["x"] = (int)lying.pos.x;
				entry["y"] = (int)lying.pos.y;
				json["items"].Add(entry);
			}
		}
		File.WriteAllText(world.name + Extension, json.ToJson());
	}

	/// <summary>A tile's character in the save's legend.</summary>
	static char Tile(ushort t)
	{
		return (char)('0' + t);
	}

	static JsonData Rows(ushort[,] layer)
	{
		JsonData rows = JsonArray();
		for (int y = 0; y < layer.GetLength(0); y++) {
			char[] row = new char[layer.GetLength(1)];
			for (int x = 0; x < row.Length; x++) {
				row[x] = Tile(layer[y, x]);
			}
			rows.Add(new string(row));
		}
		return rows;
	}

	static JsonData JsonArray()
	{
		JsonData array = new JsonData();
		array.SetJsonType(JsonType.Array);
		return array;
	}

	static JsonData Entry(string guid, int x, int y)
	{
		JsonData entry = new JsonData();
		entry["guid"] = guid;
		entry["x"] = x;
		entry["y"] = y;
		return entry;
	}

	/// <summary>An item's entry (see EdgeDynamicWorld.LoadItem): guid, charges, name, serialID (as text) and customData.</summary>
	static JsonData Entry(Item item)
	{
		JsonData entry = new JsonData();
		entry["guid"] = item.TangibleGUID;
		entry["charges"] = item.Charges;
		entry["name"] = item.name ?? "";
		entry["serialID"] = item.serialID.ToString();
		entry["customData"] = Values(item.customData);
		return entry;
	}

	/// <summary>A customData's values as an object: an item as its entry, else text, a flag or a number.</summary>
	static JsonData Values(CustomData data)
	{
		JsonData values = new JsonData();
		values.SetJsonType(JsonType.Object);
		foreach (var pair in data._data) {
			Item item = pair.Value as Item;
			values[pair.Key] = item != null ? Entry(item)
				: pair.Value is string ? (string)pair.Value : pair.Value is bool ? (bool)pair.Value : new JsonData(Convert.ToDouble(pair.Value));
		}
		return values;
	}
}
