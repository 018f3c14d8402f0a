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
		for(int a = 0; a < args.Length - 1; a++) {
			if(args[a] == "-world") {
				file = args[a + 1];
			}
		}
		overworld = EdgeOverworld.Load(file);
		currentWorld = overworld;
		localPlayer = new PlayerEntity(overworld, true);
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
		if(UIManager.v != null) {
			UIManager.OnUpdate();
		}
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

	/// <summary>Leaves the game for the main menu; this build has no menu world, so nothing is left running.</summary>
	public void ExitToMainMenu(bool save)
	{
		if(currentWorld != null && localPlayer != null) {
			currentWorld.entities.Remove(localPlayer);
		}
		localPlayer = null;
		currentWorld = mainMenuWorld;
		Debug.Log("Exit to main menu");
	}

	public PlayerEntity getLocalPlayer()
	{
		return localPlayer;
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
