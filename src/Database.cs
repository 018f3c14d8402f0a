using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Every tangible of the game, one JSON file each under data/tangibles; a file's "type" picks its
/// TangibleData class through Factory("Tangibles", type).
/// </summary>
public class Database
{
	readonly Dictionary<string, TangibleData> tangibles = new Dictionary<string, TangibleData>();

	public static string DataPath(params string[] parts)
	{
		return Path.Combine(System.AppContext.BaseDirectory, "data", Path.Combine(parts));
	}

	public Database()
	{
		string folder = DataPath("tangibles");
		if(!Directory.Exists(folder)) {
			return;
		}
		foreach(string file in Directory.GetFiles(folder, "*.json")) {
			try {
				JsonData json = JsonMapper.ToObject(File.ReadAllText(file));
				string type = json.Keys.Contains("type") ? (string)json["type"] : null;
				TangibleData data = Factory.Create<TangibleData>("Tangibles", type, json) ?? new TangibleData(json);
				tangibles[data.guid] = data;
			} catch(System.Exception e) {
				Debug.LogError("Bad tangible " + Path.GetFileName(file) + ": " + e.Message);
			}
		}
	}

	/// <summary>Null when there is no such tangible or it is of another class.</summary>
	public T getTangible<T>(string guid) where T : TangibleData
	{
		TangibleData data;
		if(guid == null || !tangibles.TryGetValue(guid, out data)) {
			return null;
		}
		return data as T;
	}

	/// <summary>The tangible whose uniqueID is that; null when there is none or it is of another class.</summary>
	public T getTangible<T>(uint uniqueID) where T : TangibleData
	{
		foreach(TangibleData data in tangibles.Values) {
			if(data.uniqueID == uniqueID) {
				return data as T;
			}
		}
		return null;
	}

	public List<T> getTangibles<T>() where T : TangibleData
	{
		var list = new List<T>();
		foreach(TangibleData data in tangibles.Values) {
			if(data is T) {
				list.Add((T)data);
			}
		}
		return list;
	}
}
