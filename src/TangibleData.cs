using System;
using LitJson;
using UnityEngine;

/// <summary>
/// The shared data of a kind of thing in the game, read from its JSON file. The static readers
/// return whether the key was there, leaving the out value at its default when it was not.
/// </summary>
public class TangibleData
{
	public JsonData rootJson;
	public string guid;
	/// <summary>A number for the guid (its FNV-1a hash), the same on every machine, for network messages.</summary>
	public uint uniqueID = 2166136261;
	public string type;
	public string name;
	public string desc;
	public string icon;
	public bool noDrop;
	public int maxStack = 1;
	/// <summary>The kinds of resource it is, from general to particular ("resourceTypes": ["Ore", "Copper"]).</summary>
	public string[] resourceTypes = new string[0];
	public CustomData customData = new CustomData();
	/// <summary>The SingletonSet "ItemDefines" name of its kind of item (HolopetDefine), or null.</summary>
	public string itemDefine;

	public TangibleData(JsonData data)
	{
		rootJson = data;
		getString(data, "guid", out guid);
		foreach(char c in guid ?? "") {
			uniqueID = (uniqueID ^ c) * 16777619;
		}
		getString(data, "type", out type);
		if(!getString(data, "name", out name)) {
			name = guid;
		}
		getString(data, "desc", out desc);
		getString(data, "icon", out icon);
		getBoolean(data, "noDrop", out noDrop);
		if(Has(data, "resourceTypes") && data["resourceTypes"].IsArray) {
			resourceTypes = new string[data["resourceTypes"].Count];
			for(int i = 0; i < resourceTypes.Length; i++) {
				resourceTypes[i] = (string)data["resourceTypes"][i];
			}
		}
		if(!getInt(data, "maxStack", out maxStack)) {
			maxStack = 1;
		}
		if(data.Keys.Contains("customData")) {
			foreach(string key in data["customData"].Keys) {
				JsonData value = data["customData"][key];
				customData.set(key, value.IsString ? (object)(string)value : value.IsBoolean ? (object)(bool)value : (object)ToDouble(value));
			}
		}
	}

	static double ToDouble(JsonData value)
	{
		if(value.IsInt) return (int)value;
		if(value.IsLong) return (long)value;
		if(value.IsDouble) return (double)value;
		return 0;
	}

	static bool Has(JsonData data, string key)
	{
		return data != null && data.IsObject && data.Keys.Contains(key) && data[key] != null;
	}

	public static bool getInt(JsonData data, string key, out int value)
	{
		value = 0;
		if(!Has(data, key)) return false;
		value = (int)ToDouble(data[key]);
		return true;
	}

	public static bool getFloat(JsonData data, string key, out float value)
	{
		value = 0;
		if(!Has(data, key)) return false;
		value = (float)ToDouble(data[key]);
		return true;
	}

	public static bool getString(JsonData data, string key, out string value)
	{
		value = null;
		if(!Has(data, key)) return false;
		value = data[key].IsString ? (string)data[key] : data[key].ToJson();
		return true;
	}

	public static bool getBoolean(JsonData data, string key, out bool value)
	{
		value = false;
		if(!Has(data, key)) return false;
		value = data[key].IsBoolean ? (bool)data[key] : ToDouble(data[key]) != 0;
		return true;
	}

	/// <summary>A vector is written [x, y].</summary>
	public static bool getVector2(JsonData data, string key, out Vector2 value)
	{
		value = Vector2.zero;
		if(!Has(data, key) || !data[key].IsArray || data[key].Count < 2) return false;
		value = new Vector2((float)ToDouble(data[key][0]), (float)ToDouble(data[key][1]));
		return true;
	}

	/// <summary>An enum is written by name.</summary>
	public static bool getEnum<T>(JsonData data, string key, out T value) where T : struct
	{
		value = default(T);
		string text;
		return getString(data, key, out text) && Enum.TryParse<T>(text, true, out value);
	}

	/// <summary>The index'th entry of a JSON array, by name.</summary>
	public static bool getEnum<T>(JsonData array, int index, out T value) where T : struct
	{
		value = default(T);
		return array != null && array.IsArray && index < array.Count && array[index].IsString && Enum.TryParse<T>((string)array[index], true, out value);
	}

	/// <summary>The animations of an object { "NAME": { "frames": 8, "frameTime": 0.1, "once": true } } (see AnimationInfo); none when missing.</summary>
	public static bool getAnimations(JsonData data, string key, out AnimationInfo[] value)
	{
		value = new AnimationInfo[0];
		if(!Has(data, key) || !data[key].IsObject) return false;
		var list = new System.Collections.Generic.List<AnimationInfo>();
		foreach(string name in data[key].Keys) {
			AnimationInfo a = new AnimationInfo { name = name };
			bool once;
			getInt(data[key][name], "frames", out a.frames);
			a.frames = Math.Max(a.frames, 1);
			if(!getFloat(data[key][name], "frameTime", out a.frameTime)) a.frameTime = 0.1f;
			a.loop = !getBoolean(data[key][name], "once", out once) || !once;
			list.Add(a);
		}
		value = list.ToArray();
		return true;
	}

	/// <summary>The attributes an object of names and values gives (PlayerAttributes.FromJson); all zero when missing.</summary>
	public static bool getPlayerAttributes(JsonData data, string key, out PlayerAttributes value)
	{
		value = PlayerAttributes.FromJson(data, key);
		return Has(data, key);
	}

	public string GetCustomString(string key)
	{
		return customData.getString(key, "");
	}

	public int GetCustomInt(string key)
	{
		return (int)customData.getFloat(key, 0);
	}

	public float GetCustomFloat(string key)
	{
		return customData.getFloat(key, 0);
	}

	protected virtual ElementLayout _GetToolTip(Item item, bool addIcon)
	{
		ElementLayout layout = new ElementLayout();
		AddItemTitle(layout, item, addIcon);
		if(!string.IsNullOrEmpty(desc)) {
			layout.AddParagraph(desc, null);
		}
		return layout;
	}

	/// <summary>The item's tooltip: its title and its data's description.</summary>
	public static ElementLayout GetToolTip(Item item, bool addIcon)
	{
		TangibleData data = item.getTangibleData();
		if(data == null) {
			ElementLayout layout = new ElementLayout();
			AddItemTitle(layout, item, addIcon);
			return layout;
		}
		return data._GetToolTip(item, addIcon);
	}

	public static ItemIconInfo GetItemIconInfo(Item item)
	{
		TangibleData data = item.getTangibleData();
		return new ItemIconInfo { guid = item.TangibleGUID, icon = data != null ? data.icon : null, charges = item.Charges };
	}

	public static void AddItemTitle(ElementLayout layout, Item item, bool addIcon)
	{
		layout.AddItemTitle(item, addIcon, false);
	}
}
