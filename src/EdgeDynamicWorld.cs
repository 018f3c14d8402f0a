using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// A world that runs: its entities, its placeables, a spawn point, and the update and draw of a
/// frame. Load builds one from a world file (see Load).
/// </summary>
public class EdgeDynamicWorld : EdgeWorld
{
	/// <summary>Tiles drawn on each side of the centre of view.</summary>
	public const int ViewRange = 40;
	/// <summary>The view is rebuilt when its centre crosses into another cell this many tiles wide.</summary>
	private const int ViewCell = 8;

	public List<Entity> entities = new List<Entity>();
	public PlaceableLayer placeableLayer;
	public Vector2 spawnPoint;
	public bool allowJetpacks = true;
	public bool allowDropItems = true;
	public EdgeMap map;
	/// <summary>Effects shown in the world itself, drawn after the entities.</summary>
	public EffectList spriteEffects = new EffectList();

	private TerrainRenderer foregroundRenderer;
	private TerrainRenderer backgroundRenderer;
	private int builtVersion = -1;
	private int builtCellX = int.MinValue;
	private int builtCellY = int.MinValue;

	public EdgeDynamicWorld()
	{
		placeableLayer = new PlaceableLayer(this);
		map = new EdgeMap(this, Biome.None);
	}

	public EdgeDynamicWorld(int worldID, int width, int height) : this()
	{
		this.worldID = worldID;
		SetSize(width, height);
		map = new EdgeMap(this, Biome.None);
	}

	public Biome GetBiome(int x, int y)
	{
		return map.biomeMapping.GetBiome(x, y);
	}

	/// <summary>Puts the entity in this world (it is updated and drawn from the next frame).</summary>
	public virtual void addEntity(Entity e)
	{
		if (e == null)
			return;
		if (e.currentWorld != null && e.currentWorld != this)
			e.currentWorld.removeEntity(e);
		e.currentWorld = this;
		e._killed = false;
		if (!entities.Contains(e))
			entities.Add(e);
	}

	/// <summary>Takes the entity out of this world at once.</summary>
	public virtual void removeEntity(Entity e)
	{
		entities.Remove(e);
	}

	/// <summary>
	/// One frame: each entity's update, fixedUpdate and physics step (with gc.system.tick), then
	/// the killed entities leave, then each placeable's effects and script OnUpdate.
	/// </summary>
	public void update()
	{
		float dt = gc.system != null ? gc.system.tick : Time.deltaTime;
		Entity[] current = entities.ToArray();
		foreach (Entity e in current)
		{
			if (e._killed || e.currentWorld != this)
				continue;
			e.update();
			if (e._killed || e.currentWorld != this)
				continue;
			e.fixedUpdate();
			if (e._killed || e.currentWorld != this)
				continue;
			e.physicsStep(dt);
		}
		foreach (Entity e in current)
			if (e._killed && e.currentWorld == this)
				removeEntity(e);
		foreach (Placeable p in placeableLayer.placeables.ToArray())
			p.update();
		spriteEffects.update();
	}

	/// <summary>
	/// Draws the tiles within ViewRange of the centre of view (the local player), rebuilding
	/// their quads only when the tiles changed or the view moved to another cell, then the
	/// placeables' effects, the entities and the world's effects.
	/// </summary>
	public void draw()
	{
		if (foregroundRenderer == null || backgroundRenderer == null)
		{
			foregroundRenderer = new TerrainRenderer(map, "Terrain/foreground", this, foreground, false);
			backgroundRenderer = new TerrainRenderer(map, "Terrain/background", this, background, true);
			builtVersion = -1;
		}
		Vector2 centre = gc.system != null ? gc.system.WorldScreenCenter : spawnPoint;
		int cellX = (int)Math.Floor(centre.x / ViewCell);
		int cellY = (int)Math.Floor(centre.y / ViewCell);
		if (builtVersion != tileVersion || cellX != builtCellX || cellY != builtCellY)
		{
			int cx = cellX * ViewCell + ViewCell / 2;
			int cy = cellY * ViewCell + ViewCell / 2;
			backgroundRenderer.Build(cx - ViewRange, cy - ViewRange, cx + ViewRange, cy + ViewRange);
			foregroundRenderer.Build(cx - ViewRange, cy - ViewRange, cx + ViewRange, cy + ViewRange);
			builtVersion = tileVersion;
			builtCellX = cellX;
			builtCellY = cellY;
		}
		backgroundRenderer.Draw();
		foregroundRenderer.Draw();
		foreach (Placeable p in placeableLayer.placeables)
			p.draw();
		foreach (Entity e in entities.ToArray())
			if (!e._killed)
				e.draw();
		spriteEffects.draw(0f, 0f);
	}

	/// <summary>The foreground renderer (null until the first draw).</summary>
	public TerrainRenderer ForegroundRenderer
	{
		get { return foregroundRenderer; }
	}

	// ---------------------------------------------------------------- loading

	/// <summary>
	/// Loads a world file with the game's database (placeables and items need it):
	/// <code>
	/// { "id": 2, "kind": "overworld", "name": "Default", "width": 64, "height": 48,
	///   "spawn": [10, 20], "biome": "Grassland", "allowJetpacks": true, "allowDropItems": true,
	///   "legend": { ".": "Empty", "#": "Dirt", "S": "Stone", "W": "Wall", "=": "Platform" },
	///   "foreground": [ "....", "####" ], "background": [ ... ],
	///   "placeables": [ { "guid": "chest_small", "x": 14, "y": 22 } ],
	///   "items": [ { "guid": "ORE_COPPER", "charges": 3, "x": 12, "y": 22 } ] }
	/// </code>
	/// kind (dynamic, overworld or alternate) picks the class. Rows are y = 0 downward; each
	/// character is looked up in the legend (TerrainType names), unknown ones and missing cells are
	/// Empty. The spawn point is in world units: the player's pos is put there and falls onto the
	/// ground. A placeable's x, y is its top-left tile; an item lies in the middle of tile x, y.
	/// A relative path not found from the working folder is looked up beside the program.
	/// </summary>
	public static EdgeDynamicWorld Load(string path)
	{
		return Load(path, EGame.i != null ? EGame.i.getDatabase() : null);
	}

	public static EdgeDynamicWorld Load(string path, Database database)
	{
		JsonData json = ReadWorldFile(path);
		string kind;
		TangibleData.getString(json, "kind", out kind);
		EdgeDynamicWorld world;
		switch ((kind ?? "").ToLowerInvariant())
		{
			case "overworld":
				world = new EdgeOverworld();
				break;
			case "alternate":
				world = new EdgeAlternateWorld();
				break;
			default:
				world = new EdgeDynamicWorld();
				break;
		}
		world.LoadJson(json, database);
		return world;
	}

	protected static JsonData ReadWorldFile(string path)
	{
		string file = path;
		if (!File.Exists(file) && !Path.IsPathRooted(path))
		{
			string beside = Path.Combine(AppContext.BaseDirectory, path);
			if (File.Exists(beside))
				file = beside;
		}
		if (!File.Exists(file))
			throw new FileNotFoundException("No world file " + path, path);
		return JsonMapper.ToObject(File.ReadAllText(file));
	}

	/// <summary>Fills this world from the parsed world file (see Load).</summary>
	public virtual void LoadJson(JsonData json, Database database)
	{
		int value;
		if (TangibleData.getInt(json, "id", out value))
			worldID = value;
		string text;
		if (TangibleData.getString(json, "name", out text))
			name = text;
		int w = 0, h = 0;
		TangibleData.getInt(json, "width", out w);
		TangibleData.getInt(json, "height", out h);
		JsonData fgRows = Field(json, "foreground");
		JsonData bgRows = Field(json, "background");
		if (w <= 0)
			w = Math.Max(LongestRow(fgRows), LongestRow(bgRows));
		if (h <= 0)
			h = Math.Max(RowCount(fgRows), RowCount(bgRows));
		SetSize(w, h);
		foregroundRenderer = null;
		backgroundRenderer = null;

		Dictionary<char, TerrainType> legend = ReadLegend(Field(json, "legend"));
		FillLayer(fgRows, legend, foreground);
		FillLayer(bgRows, legend, background);
		tileVersion++;

		Biome biome;
		TangibleData.getEnum<Biome>(json, "biome", out biome);
		map = new EdgeMap(this, biome);

		bool flag;
		if (TangibleData.getBoolean(json, "allowJetpacks", out flag))
			allowJetpacks = flag;
		if (TangibleData.getBoolean(json, "allowDropItems", out flag))
			allowDropItems = flag;

		Vector2 spawn;
		if (TangibleData.getVector2(json, "spawn", out spawn))
			spawnPoint = spawn;
		else
			spawnPoint = new Vector2(width / 2f, 0f);

		placeableLayer = new PlaceableLayer(this);
		JsonData list = Field(json, "placeables");
		if (list != null && list.IsArray)
		{
			for (int i = 0; i < list.Count; i++)
			{
				JsonData entry = list[i];
				string guid;
				int x, y;
				TangibleData.getString(entry, "guid", out guid);
				TangibleData.getInt(entry, "x", out x);
				TangibleData.getInt(entry, "y", out y);
				PlaceableData data = database != null ? database.getTangible<PlaceableData>(guid) : null;
				if (data == null)
				{
					Debug.LogError("World " + worldID + ": no placeable data " + guid);
					continue;
				}
				Placeable placeable = placeableLayer.AddPlaceable(data, x, y);
				if (placeable == null)
				{
					Debug.LogError("World " + worldID + ": no room for " + guid + " at " + x + ", " + y);
					continue;
				}
				if (TangibleData.getString(entry, "name", out text))
					placeable.NameTag = text;
			}
		}

		list = Field(json, "items");
		if (list != null && list.IsArray)
		{
			for (int i = 0; i < list.Count; i++)
			{
				JsonData entry = list[i];
				string guid;
				int x, y, charges;
				TangibleData.getString(entry, "guid", out guid);
				TangibleData.getInt(entry, "x", out x);
				TangibleData.getInt(entry, "y", out y);
				if (!TangibleData.getInt(entry, "charges", out charges))
					charges = 1;
				if (database != null && database.getTangible<TangibleData>(guid) == null)
				{
					Debug.LogError("World " + worldID + ": no item data " + guid);
					continue;
				}
				Item item = new Item();
				item.TangibleGUID = guid;
				item.Charges = charges;
				WorldItem.CreateWorldItem(x + 0.5f, y + 0.5f, this, item);
			}
		}
	}

	private static JsonData Field(JsonData json, string key)
	{
		if (json == null || !json.IsObject || !json.Keys.Contains(key))
			return null;
		return json[key];
	}

	private static int RowCount(JsonData rows)
	{
		return rows != null && rows.IsArray ? rows.Count : 0;
	}

	private static int LongestRow(JsonData rows)
	{
		int longest = 0;
		for (int i = 0; i < RowCount(rows); i++)
			if (rows[i] != null && rows[i].IsString)
				longest = Math.Max(longest, ((string)rows[i]).Length);
		return longest;
	}

	/// <summary>The file's legend, or '.' Empty, '#' Dirt, 'S' Stone, 'W' Wall, '=' Platform.</summary>
	private static Dictionary<char, TerrainType> ReadLegend(JsonData legend)
	{
		var map = new Dictionary<char, TerrainType>();
		if (legend == null || !legend.IsObject)
		{
			map['.'] = TerrainType.Empty;
			map['#'] = TerrainType.Dirt;
			map['S'] = TerrainType.Stone;
			map['W'] = TerrainType.Wall;
			map['='] = TerrainType.Platform;
			return map;
		}
		foreach (string key in legend.Keys)
		{
			TerrainType t;
			string typeName = legend[key] != null && legend[key].IsString ? (string)legend[key] : null;
			if (key.Length != 1 || typeName == null || !Enum.TryParse<TerrainType>(typeName, true, out t))
			{
				Debug.LogError("World legend: bad entry " + key);
				continue;
			}
			map[key[0]] = t;
		}
		return map;
	}

	private void FillLayer(JsonData rows, Dictionary<char, TerrainType> legend, ushort[,] layer)
	{
		for (int y = 0; y < RowCount(rows) && y < height; y++)
		{
			if (rows[y] == null || !rows[y].IsString)
				continue;
			string row = (string)rows[y];
			for (int x = 0; x < row.Length && x < width; x++)
			{
				TerrainType t;
				layer[y, x] = (ushort)(legend.TryGetValue(row[x], out t) ? t : TerrainType.Empty);
			}
		}
	}
}
