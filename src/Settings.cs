/*
 * Holds the player's options and window positions, which LitJson writes and reads as one object.
 * Load takes the saved copy when there is one, then the shipped defaults, then the plain field
 * defaults. The UI page works only through SettingsInfo: GetSettings converts the four options to
 * it, and SetSettings copies them back and at once writes the whole object, bindings, servers and
 * window positions included.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The player's settings: options, key bindings, saved servers and window positions. The defaults
/// ship in data/settings.json; changes are saved to settings.json in the working folder.
/// </summary>
public class Settings
{
	const string SavePath = "settings.json";

	public bool toolbarInInventory;
	public bool reverseToolbar;
	public float zoomSpeed = 10f;
	public DetailMode detailMode = DetailMode.High;
	public Dictionary<string, string[]> keyBindings = new Dictionary<string, string[]>();
	public List<ServerSave> serverSaves = new List<ServerSave>();
	public WindowPosition uipos_characterpanel = new WindowPosition();
	public WindowPosition uipos_chest = new WindowPosition();
	public WindowPosition uipos_codex = new WindowPosition();
	public WindowPosition uipos_commandcenter = new WindowPosition();
	public WindowPosition uipos_craft = new WindowPosition();
	public WindowPosition uipos_craftresult = new WindowPosition();
	public WindowPosition uipos_cryopod = new WindowPosition();
	public WindowPosition uipos_knowledges = new WindowPosition();
	public WindowPosition uipos_matrixprocessor = new WindowPosition();
	public WindowPosition uipos_skiffpad = new WindowPosition();
	public WindowPosition uipos_social = new WindowPosition();
	public WindowPosition uipos_tasklog = new WindowPosition();
	public WindowPosition uipos_teleporter = new WindowPosition();

	public static Settings Load()
	{
		// The saved file wins over the shipped one; with neither present, Load falls back to a new
		// Settings built from the field initializers.
		string path = File.Exists(SavePath) ? SavePath : Database.DataPath("settings.json");
		return File.Exists(path) ? JsonMapper.ToObject<Settings>(File.ReadAllText(path)) : new Settings();
	}

	public void Save()
	{
		// Save writes only to the working folder, so the shipped defaults file is left unchanged.
		File.WriteAllText(SavePath, JsonMapper.ToJson(this));
	}

	public SettingsInfo GetSettings()
	{
		return new SettingsInfo {
			toolbarInInventory = toolbarInInventory,
			reverseToolbar = reverseToolbar,
			zoomSpeed = zoomSpeed,
			detailMode = detailMode.ToString()
		};
	}

	public void SetSettings(SettingsInfo info)
	{
		toolbarInInventory = info.toolbarInInventory;
		reverseToolbar = info.reverseToolbar;
		// The page sends zoom speed as a double, and it is narrowed to float here.
		zoomSpeed = (float)info.zoomSpeed;
		DetailMode mode;
		// This overload of TryParse matches case, so an unknown name, or "high" for High, fails
		// and leaves the current mode as it was.
		if (System.Enum.TryParse<DetailMode>(info.detailMode, out mode))
			detailMode = mode;
		Save();
	}
}
