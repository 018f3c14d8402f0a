using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game actions ("Jump", "Use", ...) read through the keys bound to them in the settings.
/// </summary>
public class KeyMapper
{
	Dictionary<string, string[]> bindings;

	public KeyMapper(Dictionary<string, string[]> bindings)
	{
		this.bindings = bindings;
	}

	bool Any(string action, Func<KeyCode, bool> test)
	{
		string[] keys;
		if(!bindings.TryGetValue(action, out keys)) {
			return false;
		}
		foreach(string name in keys) {
			KeyCode key;
			if(Enum.TryParse<KeyCode>(name, true, out key) && test(key)) {
				return true;
			}
		}
		return false;
	}

	public bool IsPressed(string action)
	{
		return Any(action, Input.GetKeyDown);
	}

	public bool IsHeld(string action)
	{
		return Any(action, Input.GetKey);
	}

	public bool IsReleased(string action)
	{
		return Any(action, Input.GetKeyUp);
	}

	/// <summary>UI calls: "GetKeyBindings" returns the bindings; "SetKeyBinding" (action, key) binds one key and saves.</summary>
	public static void Bind()
	{
		UIManager.RegisterEvent("GetKeyBindings", new Func<Dictionary<string, string[]>>(() => EGame.i.getSettings().keyBindings));
		UIManager.RegisterEvent("SetKeyBinding", new Action<string, string>((action, key) => {
			EGame.i.getSettings().keyBindings[action] = new string[] { key };
			EGame.i.saveSettings();
		}));
	}
}
