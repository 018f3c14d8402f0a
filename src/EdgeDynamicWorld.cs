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
	public nLighting nLighting = new nLighting();
	public PredefinedEventManager predefinedEventManager = new PredefinedEventManager();
	/// <summary>The rifts open here (the world file's "rifts": [ { "guid", "x", "y" } ], see Rift).</summary>
	public List<Rift> rifts = new List<Rift>();
	public LaserManager laserManager = new LaserManager();
	public EParticleManager overParticleManager;
	/// <summary>Spawns the world file's creatures around players ("spawnRules", see CreatureSpawner).</summary>
	public CreatureSpawner creatureSpawner;
	/// <summary>Whether picks may dig tiles and saws cut formations here (world file "allowTileRemove", "allowPlantRemove").</summary>
	public bool allowTileRemove = true, allowPlantRemove = true;
	public FormationManager formationManager = new FormationManager();
	/// <summary>The parsed world file it was loaded from (null: the network gave it), which its save rewrites (WorldSaveUIAPI).</summary>
	public JsonData worldFile;
	/// <summary>Damage taken so far by tiles not yet broken, by GetPointHash (foreground positive, background negated).</summary>
	private readonly Dictionary<int, int> tileDamage = new Dictionary<int, int>();

	private TerrainRenderer foregroundRenderer;
	private TerrainRenderer backgroundRenderer;
	private int builtVersion = -1;
	private int builtCellX = int.MinValue;
	private int builtCellY = int.MinValue;

	public EdgeDynamicWorld()
	{
		overParticleManager = new EParticleManager(this, 5000);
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

	/// <summary>Builds the entity registered as Factory("Entities", entityType) with settings, puts it at x, y and adds it; null if none.</summary>
	public override Entity spawnEntity(byte entityType, float x, float y, object settings)
	{
		Entity e = Factory.Create<Entity>("Entities", entityType.ToString(), settings);
		if (e == null)
			return null;
		e.pos = new Vector2(x, y);
		e.currentWorld = this;
		addEntity(e);
		return e;
	}

	/// <summary>Calls back for each entity whose box meets the w x h box from x, y (its top-left) until the callback returns false.</summary>
	public void getEntitiesInAreaStep(float x, float y, float w, float h, Func<Entity, bool> callback)
	{
		foreach (Entity e in entities.ToArray())
			if (!e._killed && e.currentWorld == this && e.Left < x + w && x < e.Right && e.Top < y + h && y < e.Bottom && !callback(e))
				return;
	}

	/// <summary>Fills found with the entities (but ignore) whose centre is within range of centre, in the world's order, then a null; returns how many.</summary>
	public int getEntitiesInRange(Vector2 centre, float range, Entity ignore, ref Entity[] found)
	{
		return FillHits(entities.FindAll(e => e != ignore && !e._killed && (e.Center - centre).sqrMagnitude <= range * range), ref found);
	}

	/// <summary>Fills found with the entities (but ignore) whose box the segment from x, y along dx, dy crosses before a solid tile, nearest first, then a null; returns how many.</summary>
	public int raycastEntities(float x, float y, float dx, float dy, Entity ignore, ref Entity[] found)
	{
		float reach, length = (float)Math.Sqrt(dx * dx + dy * dy);
		Point tile;
		if (!collisionMap.raycastCollision(x, y, dx, dy, out reach, out tile, CollisionType.None))
			reach = 1f;
		var hits = new List<KeyValuePair<float, Entity>>();
		int steps = Math.Max(1, (int)Math.Ceiling(length * reach * 4));
		foreach (Entity e in entities)
			for (int i = 0; e != ignore && !e._killed && i <= steps; i++)
			{
				float t = reach * i / steps, px = x + dx * t, py = y + dy * t;
				if (px >= e.Left && px <= e.Right && py >= e.Top && py <= e.Bottom)
				{
					hits.Add(new KeyValuePair<float, Entity>(t, e));
					break;
				}
			}
		hits.Sort((a, b) => a.Key.CompareTo(b.Key));
		return FillHits(hits.ConvertAll(h => h.Value), ref found);
	}

	private static int FillHits(List<Entity> hits, ref Entity[] found)
	{
		int n = Math.Min(hits.Count, found.Length - 1);
		for (int i = 0; i < n; i++)
			found[i] = hits[i];
		found[n] = null;
		return n;
	}

	/// <summary>Takes the entity out of this world at once, during an update too.</summary>
	public void forceRemoveEntity(Entity e)
	{
		removeEntity(e);
		if (e.currentWorld == this)
			e.currentWorld = null;
	}

	/// <summary>
	/// Damages the tile at x, y of the foreground (or background): an editable tile breaks once its
	/// damage reaches its TileData health (100 without data), leaving its loot item when loot is
	/// set. Returns true when it broke. A client's tiles change only as the host sends them.
	/// </summary>
	public bool DoDamageTile(bool foregroundLayer, TileDamageType type, bool loot, int damage, int x, int y, bool notify, bool debris = true)
	{
		TerrainType t = foregroundLayer ? GetForeground(x, y) : GetBackground(x, y);
		if (!TileRules.IsEditable(t) || damage <= 0 || x < 0 || y < 0 || gc.net != null && gc.net.IsClient)
			return false;
		TileData data = null;
		Database db = EGame.i != null ? EGame.i.getDatabase() : null;
		if (db != null)
			data = db.getTangibles<TileData>().Find(d => d.tileType == t);
		int key = GetPointHash((ushort)x, (ushort)y) * (foregroundLayer ? 1 : -1), taken;
		tileDamage.TryGetValue(key, out taken);
		if (taken + damage < (data != null ? data.health : 100))
		{
			tileDamage[key] = taken + damage;
			return false;
		}
		tileDamage.Remove(key);
		if (foregroundLayer)
			SetForeground(x, y, TerrainType.Empty);
		else
			SetBackground(x, y, TerrainType.Empty);
		if (loot && data != null && data.loot != null)
			WorldItem.CreateWorldItem(x + 0.5f, y + 0.5f, this, new Item { TangibleGUID = data.loot, Charges = 1 });
		return true;
	}

	/// <summary>A pick's beam stops at a solid tile of its layer (any tile but a formation, behind).</summary>
	public bool IsLaserPickBlocked(bool foregroundLayer, int x, int y)
	{
		return foregroundLayer ? TileRules.IsSolid(GetForeground(x, y)) : TileRules.IsVisible(GetBackground(x, y)) && GetBackground(x, y) != TerrainType.Formation;
	}

	/// <summary>Shots stop at solid foreground tiles and at placeables that can be hurt (their data's "health").</summary>
	public bool IsLaserWeaponBlocked(bool foregroundLayer, int x, int y)
	{
		Placeable placeable = placeableLayer.GetPlaceable(x, y);
		return TileRules.IsSolid(GetForeground(x, y)) || placeable != null && placeable.data.GetCustomFloat("health") > 0f;
	}

	/// <summary>A pick can dig the tile: editable and not a formation (a saw cuts those).</summary>
	public bool CanDig(bool foregroundLayer, int x, int y)
	{
		TerrainType t = foregroundLayer ? GetForeground(x, y) : GetBackground(x, y);
		return TileRules.IsEditable(t) && t != TerrainType.Formation;
	}

	public bool CanDamageTile(bool foregroundLayer, TileDamageType type, int x, int y)
	{
		return CanDig(foregroundLayer, x, y);
	}

	/// <summary>The tile lies in the box of a predefined event not yet complete (that hasn't unlocked it) or in a locking rift's area: nothing may dig it.</summary>
	public bool IsPredefinedEventLocked(int x, int y)
	{
		return predefinedEventManager.IsTileLocked(x, y) || rifts.Exists(r => r.LocksTile(x, y));
	}

	public Placeable GetPlaceable(int x, int y)
	{
		return placeableLayer.GetPlaceable(x, y);
	}

	/// <summary>How many placeables with that name tag cover tiles of the box.</summary>
	public int GetPlaceablesInAreaWithNameCount(int x, int y, int width, int height, string nameTag)
	{
		int count = 0;
		GetPlaceablesInAreaStep(x, y, width, height, p => count += p.NameTag == nameTag ? 1 : 0);
		return count;
	}

	/// <summary>Calls back with each tile within radius of tile x, y.</summary>
	public void foreachTileCircle(int x, int y, int radius, Action<int, int> callback)
	{
		for (int dy = -radius; dy <= radius; dy++)
			for (int dx = -radius; dx <= radius; dx++)
				if (dx * dx + dy * dy <= radius * radius)
					callback(x + dx, y + dy);
	}

	/// <summary>
	/// Whether a box of that size fits at pos (its horizontal centre and top) clear of solid tiles;
	/// with search, pos moves up a tile at a time (up to 10) until it fits.
	/// </summary>
	public bool GetValidSpawn(ref Vector2 pos, Vector2 size, bool search = true)
	{
		for (int up = 0; up <= (search ? 10 : 0); up++)
			if (CheckForEmpty((int)Math.Floor(pos.x - size.x / 2f), (int)Math.Floor(pos.y) - up, (int)Math.Ceiling(size.x), (int)Math.Ceiling(size.y)))
			{
				pos.y -= up;
				return true;
			}
		return false;
	}

	public bool HasPlaceableBlock(int x, int y)
	{
		return placeableLayer.GetPlaceable(x, y) != null;
	}

	/// <summary>No solid foreground tile in the w x h tiles from x, y (its top-left), all inside the world.</summary>
	public bool CheckForEmpty(int x, int y, int w, int h)
	{
		for (int ty = y; ty < y + h; ty++)
			for (int tx = x; tx < x + w; tx++)
				if (!InBounds(tx, ty) || TileRules.IsSolid(GetForeground(tx, ty)))
					return false;
		return true;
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
			e.statusEffects.Update();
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
		predefinedEventManager.Update(this);
		foreach (Rift r in rifts.ToArray())
			r.Update();
		spriteEffects.update();
		overParticleManager.Update();
		if (creatureSpawner != null)
			creatureSpawner.Update();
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
		foreach (Placeable p in placeableLayer.placeables)
			p.lastDraw();
		laserManager.draw();
		predefinedEventManager.draw(this);
		overParticleManager.Draw(cellX * ViewCell - ViewRange, cellY * ViewCell - ViewRange, 2 * ViewRange, 2 * ViewRange);
		spriteEffects.draw(0f, 0f);
	}

	/// <summary>Calls back once for each placeable covering a tile of the width x height box from (x, y).</summary>
	public void GetPlaceablesInAreaStep(int x, int y, int width, int height, Action<Placeable> callback)
	{
		var seen = new HashSet<Placeable>();
		for (int dy = 0; dy < height; dy++)
			for (int dx = 0; dx < width; dx++)
			{
				Placeable p = placeableLayer.GetPlaceable(x + dx, y + dy);
				if (p != null && seen.Add(p))
					callback(p);
			}
	}

	// ---------------------------------------------------------------- loading

	/// <summary>
	/// Loads a world file with the game's database (placeables and items need it):
	/// <code>
	/// { "id": 2, "kind": "overworld", "name": "Default", "width": 64, "height": 48,
	///   "spawn": [10, 20], "biome": "Grassland", "allowJetpacks": true, "allowDropItems": true,
	///   "legend": { ".": "Empty", "#": "Dirt", "S": "Stone", "W": "Wall", "=": "Platform" },
	///   "foreground": [ "....", "####" ], "background": [ ... ],
	///   "placeables": [ { "guid": "chest_small", "x": 14, "y": 22 } ],   (see LoadPlaceable)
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

	public static JsonData ReadWorldFile(string path)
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
		worldFile = json;
		int id;
		if (TangibleData.getInt(json, "id", out id))
			worldID = id;
		string worldName;
		if (TangibleData.getString(json, "name", out worldName))
			name = worldName;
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

		bool allowed;
		if (TangibleData.getBoolean(json, "allowJetpacks", out allowed))
			allowJetpacks = allowed;
		if (TangibleData.getBoolean(json, "allowDropItems", out allowed))
			allowDropItems = allowed;
		if (TangibleData.getBoolean(json, "allowTileRemove", out allowed))
			allowTileRemove = allowed;
		if (TangibleData.getBoolean(json, "allowPlantRemove", out allowed))
			allowPlantRemove = allowed;

		Vector2 spawn;
		if (TangibleData.getVector2(json, "spawn", out spawn))
			spawnPoint = spawn;
		else
			spawnPoint = new Vector2(width / 2f, 0f);

		if (Field(json, "spawnRules") != null)
			creatureSpawner = new CreatureSpawner(this, json);
		placeableLayer = new PlaceableLayer(this);
		JsonData list = Field(json, "placeables");
		var loaded = new List<Placeable>();
		for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
			loaded.Add(LoadPlaceable(list[i], database));
		for (int i = 0; i < loaded.Count; i++)
			LinkPlaceable(list[i], loaded[i], loaded);
		foreach (Placeable p in loaded)
			if (p != null && p.script != null)
				p.script.OnWorldReady();

		predefinedEventManager.Load(this, Field(json, "events"), database);
		list = Field(json, "items");
		if (list != null && list.IsArray)
		{
			for (int i = 0; i < list.Count; i++)
			{
				JsonData entry = list[i];
				int x, y;
				Item item = LoadItem(entry);
				TangibleData.getInt(entry, "x", out x);
				TangibleData.getInt(entry, "y", out y);
				if (database != null && database.getTangible<TangibleData>(item.TangibleGUID) == null)
				{
					Debug.LogError("World " + worldID + ": no item data " + item.TangibleGUID);
					continue;
				}
				WorldItem.CreateWorldItem(x + 0.5f, y + 0.5f, this, item);
			}
		}

		// "creatures": [ { "guid": GUID, "x": 20, "y": 10 } ]: a creature standing on tile x, y (its feet at the tile's bottom).
		LoadEntries<CreatureData>(Field(json, "creatures"), database, (data, x, y) => new CreatureFactory().Create(data, this, x + 0.5f, y + 1 - data.size.y, false));
		LoadEntries<RiftData>(Field(json, "rifts"), database, (data, x, y) => {
			if (Rift.Open(this, data, x, y) == null)
				Debug.LogError("World " + worldID + ": no rift " + data.guid);
		});

		// "vehicles": [ { "guid": GUID, "x": 20, "y": 10 } ]: a vehicle standing on tile x, y, as the creatures.
		LoadEntries<VehicleData>(Field(json, "vehicles"), database, (data, x, y) => spawnEntity(EntityType.Vehicle, x + 0.5f, y + 1 - data.size.y, new ScriptedEntitySettings { data = data }));
	}

	/// <summary>
	/// Each entry { "guid": GUID, "x": 20, "y": 10 } of a world file's list whose guid names data
	/// of type T is handed to create with its tile; an unknown guid is logged.
	/// </summary>
	public void LoadEntries<T>(JsonData list, Database database, System.Action<T, int, int> create) where T : TangibleData
	{
		for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
		{
			string guid;
			int x, y;
			TangibleData.getString(list[i], "guid", out guid);
			TangibleData.getInt(list[i], "x", out x);
			TangibleData.getInt(list[i], "y", out y);
			T data = database != null ? database.getTangible<T>(guid) : null;
			if (data == null)
				Debug.LogError("World " + worldID + ": no " + typeof(T).Name + " " + guid);
			else
				create(data, x, y);
		}
	}

	/// <summary>
	/// A placeable entry of a world file: "guid", its top-left tile "x", "y", and optionally "name"
	/// (its name tag), "tag" (for scripts to find it), "customData" (an object, as saved, which
	/// its script's OnPostLoad reads; see LoadValues),
	/// "powered" (its power node's saved state) and "links" (see LinkPlaceable). Null when it
	/// can't be placed.
	/// </summary>
	private Placeable LoadPlaceable(JsonData entry, Database database)
	{
		string guid, nameTag;
		int x, y;
		TangibleData.getString(entry, "guid", out guid);
		TangibleData.getInt(entry, "x", out x);
		TangibleData.getInt(entry, "y", out y);
		PlaceableData data = database != null ? database.getTangible<PlaceableData>(guid) : null;
		if (data == null)
		{
			Debug.LogError("World " + worldID + ": no placeable data " + guid);
			return null;
		}
		Placeable placeable = placeableLayer.AddPlaceable(data, x, y);
		if (placeable == null)
		{
			Debug.LogError("World " + worldID + ": no room for " + guid + " at " + x + ", " + y);
			return null;
		}
		if (TangibleData.getString(entry, "name", out nameTag))
			placeable.NameTag = nameTag;
		TangibleData.getString(entry, "tag", out placeable.tag);
		LoadValues(Field(entry, "customData"), placeable.customData);
		bool on;
		if (TangibleData.getBoolean(entry, "powered", out on))
			placeable.SetPowered(on);
		if (placeable.powerNode != null && placeable.powerNode.behaviour != null)
			placeable.powerNode.behaviour.OnLoaded(placeable.powerNode);
		if (placeable.script != null)
			placeable.script.OnPostLoad();
		return placeable;
	}

	/// <summary>
	/// "links": [ { "output": NAME, "to": INDEX, "input": NAME } ] wires an output of the entry's
	/// power node to an input of the node of the world file's INDEX'th placeable (from 0).
	/// </summary>
	private void LinkPlaceable(JsonData entry, Placeable placeable, List<Placeable> loaded)
	{
		JsonData links = Field(entry, "links");
		for (int i = 0; placeable != null && links != null && links.IsArray && i < links.Count; i++)
		{
			string output, input;
			int to;
			TangibleData.getString(links[i], "output", out output);
			TangibleData.getString(links[i], "input", out input);
			TangibleData.getInt(links[i], "to", out to);
			Placeable target = to >= 0 && to < loaded.Count ? loaded[to] : null;
			if (placeable.powerNode == null || target == null || target.powerNode == null || output == null || input == null)
				Debug.LogError("World " + worldID + ": bad link from " + placeable);
			else
				placeable.powerNode.Link(output, target.powerNode, input);
		}
	}

	/// <summary>
	/// An item entry (a lying item, an item in a placeable's customData): "guid", "charges" (1 when
	/// absent) and, as saved, "name", "serialID" (as text) and "customData".
	/// </summary>
	private static Item LoadItem(JsonData entry)
	{
		Item item = new Item();
		int charges;
		string serial;
		TangibleData.getString(entry, "guid", out item.TangibleGUID);
		if (TangibleData.getInt(entry, "charges", out charges))
			item.Charges = charges;
		TangibleData.getString(entry, "name", out item.name);
		if (TangibleData.getString(entry, "serialID", out serial))
			item.serialID = ulong.Parse(serial);
		LoadValues(Field(entry, "customData"), item.customData);
		return item;
	}

	/// <summary>The values of a "customData" object into data: an object is an item (LoadItem), else text, a flag or a number.</summary>
	private static void LoadValues(JsonData custom, CustomData data)
	{
		if (custom != null && custom.IsObject)
			foreach (string key in custom.Keys)
			{
				JsonData v = custom[key];
				data.set(key, v.IsObject ? LoadItem(v)
					: v.IsString ? (string)v : v.IsBoolean ? (bool)v : (object)double.Parse(v.ToJson(), System.Globalization.CultureInfo.InvariantCulture));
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
