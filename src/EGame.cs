using System;
using UnityEngine;

/// <summary>
/// The game's main object: loads the database and settings, starts single player on
/// data/worlds/default.json (or the -world FILE given), puts the local player at the world's spawn
/// point, and updates and draws the world each frame.
/// </summary>
public class EGame : MonoBehaviour
{
	public static EGame i;

	public KeyMapper keyMapper;
	public EdgeDynamicWorld currentWorld;
	public bool showBaseGrid;

	Database database;
	Settings settings;
	EdgeOverworld overworld;
	EdgeDynamicWorld mainMenuWorld;
	PlayerEntity localPlayer;
	UniversalPlaceables universalPlaceables = new UniversalPlaceables();
	/// <summary>Runs the dialogue scripts and chat checks (NPCJS's functions are its globals).</summary>
	public Jurassic.ScriptEngine javaEngine = GlobalHook.CreateScriptEngine();
	NPCFactory npcFactory = new NPCFactory();

	void Awake()
	{
		i = this;
		gc.system = new GameSystem(GetComponent<Camera>());
		gc.net = new ENet();
		database = new Database();
		settings = Settings.Load();
		keyMapper = new KeyMapper(settings.keyBindings);
	}

	void Start()
	{
		string file = Database.DataPath("worlds", "default.json");
		string[] args = Environment.GetCommandLineArgs();
		int port = -1;
		for(int a = 0; a < args.Length - 1; a++) {
			if(args[a] == "-world") {
				file = args[a + 1];
			}
			if(args[a] == "-host" && !int.TryParse(args[a + 1], out port)) {
				port = -1;
			}
		}
		// A host serves before the NPCs are made, as it registers them (-host 0: a free port).
		if(port >= 0) {
			port = gc.net.Host(port);
		}
		Play(WorldSaveUIAPI.SaveOf(file));
		if(gc.net.IsServer) {
			Debug.Log("Hosting " + System.IO.Path.GetFileName(file) + " on 127.0.0.1:" + port);
		}
	}

	/// <summary>Plays a world file or save: the world, its NPCs and events, and the local player at the spawn point with what its avatar save holds.</summary>
	public void Play(string file)
	{
		overworld = EdgeOverworld.Load(file);
		currentWorld = overworld;
		LoadNPCs();
		if(System.IO.File.Exists(EventSavePath)) {
			using(var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(EventSavePath))) {
				overworld.predefinedEventManager.Load(reader);
			}
		}
		if(gc.net.IsServer) {
			// A dedicated host has no local player; each client's player joins its overworld.
			return;
		}
		localPlayer = new PlayerEntity(overworld, true);
		AvatarSaveUIAPI.Load(localPlayer);
		localPlayer.pos = overworld.spawnPoint;
		overworld.addEntity(localPlayer);
		overworld.players.Add(localPlayer);
		Debug.Log("Single player on " + System.IO.Path.GetFileName(file) + ", " + localPlayer.name + " at " + localPlayer.pos);
	}

	void Update()
	{
		gc.system.Update();
		ThreadEvents.Run();
		if(currentWorld != null && !gc.system.paused) {
			currentWorld.update();
		}
		if(overworld != null && overworld.npcManager != null && !gc.system.paused) {
			overworld.npcManager.Update();
		}
		if(overworld != null && !gc.system.paused) {
			overworld.dungeonManager.Update();
		}
		if(UIManager.v != null) {
			UIManager.OnUpdate();
		}
		gc.net.Update();
	}

	void OnRenderObject()
	{
		if(currentWorld != null) {
			currentWorld.draw();
		}
		if(UIManager.v != null) {
			UIManager.OnDraw();
		}
	}

	/// <summary>The UI page is up: it gets the local player's data.</summary>
	public void OnUIReady()
	{
		if(localPlayer != null) {
			UIManager.OnLocalPlayerReady(localPlayer);
		}
	}

	/// <summary>Leaves the game for the main menu, saving the world and the local player first (save), else dropping the world; this build has no menu world, so nothing is left running.</summary>
	public void ExitToMainMenu(bool save)
	{
		if(save) {
			Save(true);
		} else {
			// A client leaves the host's world behind: nothing of it is saved at quit.
			overworld = null;
		}
		if(currentWorld != null && localPlayer != null) {
			localPlayer.Container.Exit();
			currentWorld.entities.Remove(localPlayer);
		}
		localPlayer = null;
		currentWorld = mainMenuWorld;
		Debug.Log("Exit to main menu");
	}

	public UniversalPlaceables GetUniversalPlaceables()
	{
		return universalPlaceables;
	}

	/// <summary>
	/// Puts the entity with its feet at pos (a placeable's middle: it lands on the ground there) in
	/// that world, whose placeables' OnDungeonPlayerEnter come first for a player entering a
	/// dungeon; the local player's view follows it. Its velocity is kept only with keepVelocity;
	/// playSound plays the teleport sound there.
	/// </summary>
	public void WarpEntity(Vector2 pos, Entity entity, EdgeDynamicWorld world, bool keepVelocity, bool playSound)
	{
		if(entity == null || world == null) {
			return;
		}
		if(entity.currentWorld != world) {
			EdgeAlternateWorld dungeon = world as EdgeAlternateWorld;
			if(dungeon != null && dungeon.dungeonID != 0 && entity is PlayerEntity) {
				foreach(Placeable placeable in world.placeableLayer.placeables.ToArray()) {
					if(placeable.script != null) {
						placeable.script.OnDungeonPlayerEnter((PlayerEntity)entity);
					}
				}
			}
			world.addEntity(entity);
			if(entity is PlayerEntity && world is EdgeOverworld && !((EdgeOverworld)world).players.Contains((PlayerEntity)entity)) {
				((EdgeOverworld)world).players.Add((PlayerEntity)entity);
			}
			if(entity == localPlayer) {
				currentWorld = world;
			}
		}
		entity.pos = new Vector2(pos.x, pos.y - entity.size.y);
		if(!keepVelocity) {
			entity.vel = Vector2.zero;
		}
		if(playSound) {
			gc.system.sound.Play(database.getTangible<SoundData>("sound_teleport"), pos);
		}
	}

	/// <summary>
	/// A client's local player enters a world the network gives (the menu world, id 1, while it
	/// connects; then the host's world, or again its overworld when the connection fails), standing
	/// at pos; it is the game's world from then on.
	/// </summary>
	public void EnterWorld(EdgeDynamicWorld world, Vector2 pos)
	{
		currentWorld = world;
		if(world is EdgeOverworld && world != overworld) {
			overworld = (EdgeOverworld)world;
			overworld.npcManager = new NPCManager();
			universalPlaceables = new UniversalPlaceables();
		} else if(!(world is EdgeOverworld)) {
			mainMenuWorld = world;
		}
		if(localPlayer != null) {
			localPlayer.Container.SetActiveChest(null);
			world.addEntity(localPlayer);
			if(world is EdgeOverworld && !overworld.players.Contains(localPlayer)) {
				overworld.players.Add(localPlayer);
			}
			localPlayer.pos = pos;
			localPlayer.vel = Vector2.zero;
		}
	}

	public NPCFactory getNPCFactory()
	{
		return npcFactory;
	}

	/// <summary>The NPCs' save: a file in the working folder named by the overworld.</summary>
	string NPCSavePath
	{
		get { return overworld.name + ".npcs"; }
	}

	/// <summary>The save of the overworld's predefined events, beside the NPCs'.</summary>
	string EventSavePath
	{
		get { return overworld.name + ".events"; }
	}

	/// <summary>Gives the overworld its NPCManager, loads its save if there is one, and spawns the NPCs.</summary>
	void LoadNPCs()
	{
		overworld.npcManager = new NPCManager();
		if(System.IO.File.Exists(NPCSavePath)) {
			using(var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(NPCSavePath))) {
				overworld.npcManager.Load(reader);
			}
		}
		overworld.npcManager.Ready();
	}

	/// <summary>On quitting, the settings, the world and the player (Save), the NPCs and the predefined events are saved.</summary>
	void OnApplicationQuit()
	{
		saveSettings();
		Save(!gc.net.IsClient);
		if(overworld != null && overworld.npcManager != null && !gc.net.IsClient) {
			using(var writer = new System.IO.BinaryWriter(System.IO.File.Create(NPCSavePath))) {
				overworld.npcManager.Flush(writer);
			}
			using(var writer = new System.IO.BinaryWriter(System.IO.File.Create(EventSavePath))) {
				overworld.predefinedEventManager.Save(writer);
			}
		}
		gc.net.stop();
	}

	/// <summary>Saves the overworld, with world (WorldSaveUIAPI), and the local player (AvatarSaveUIAPI) to the working folder.</summary>
	void Save(bool world)
	{
		if(world && overworld != null) {
			WorldSaveUIAPI.Save(overworld);
		}
		if(localPlayer != null) {
			AvatarSaveUIAPI.Save(localPlayer);
		}
	}

	CreatureFactory creatureFactory = new CreatureFactory();
	Factory<string, StatusEffect> statusEffectFactory = new Factory<string, StatusEffect>("StatusEffects");
	DeployableFactory deployableFactory = new DeployableFactory();

	public CreatureFactory getCreatureFactory()
	{
		return creatureFactory;
	}

	public Factory<string, StatusEffect> getStatusEffectFactory()
	{
		return statusEffectFactory;
	}

	public DeployableFactory getDeployableFactory()
	{
		return deployableFactory;
	}

	/// <summary>Host: the client's player whose tool runs now (PlayerEntity.update), or null.</summary>
	public PlayerEntity acting;

	/// <summary>The player this machine runs: the local player, or on a host the acting client's player.</summary>
	public PlayerEntity getLocalPlayer()
	{
		return acting ?? localPlayer;
	}

	public Settings getSettings()
	{
		return settings;
	}

	public void saveSettings()
	{
		settings.Save();
	}

	public Database getDatabase()
	{
		return database;
	}

	public EdgeDynamicWorld getCurrentWorld()
	{
		return currentWorld;
	}

	public EdgeDynamicWorld getMainMenuWorld()
	{
		return mainMenuWorld;
	}

	public EdgeOverworld getOverworld()
	{
		return overworld;
	}

	/// <summary>The overworld or a dungeon room's world of that id, or null.</summary>
	public EdgeDynamicWorld getWorldByID(int worldID)
	{
		if(overworld == null) {
			return null;
		}
		return overworld.worldID == worldID ? overworld : overworld.dungeonManager.GetWorld(worldID);
	}

	/// <summary>The cryopod whose placeable has that unique id, in the overworld.</summary>
	public Cryopod GetPod(string podID)
	{
		foreach(Placeable placeable in overworld.placeableLayer.placeables) {
			if(placeable.script is Cryopod && placeable.UniqueID.ToString() == podID) {
				return (Cryopod)placeable.script;
			}
		}
		return null;
	}

	/// <summary>The overworld's first cryopod.</summary>
	public Cryopod GetMasterPod()
	{
		foreach(Placeable placeable in overworld.placeableLayer.placeables) {
			if(placeable.script is Cryopod) {
				return (Cryopod)placeable.script;
			}
		}
		return null;
	}
}
