using System;
using System.Collections.Generic;

/// <summary>
/// Named values kept on a thing and saved with it.
/// </summary>
public class CustomData
{
	public Dictionary<string, object> _data = new Dictionary<string, object>();

	public bool contains(string key)
	{
		return _data.ContainsKey(key);
	}

	public void add(string key, object value)
	{
		_data[key] = value;
	}

	public void set(string key, object value)
	{
		_data[key] = value;
	}

	public bool get<T>(string key, out T value)
	{
		object stored;
		value = default(T);
		if(!_data.TryGetValue(key, out stored)) {
			return false;
		}
		if(stored is T) {
			value = (T)stored;
			return true;
		}
		try {
			value = (T)Convert.ChangeType(stored, typeof(T));
			return true;
		} catch(Exception) {
			return false;
		}
	}

	public object get(string key, object defaultValue)
	{
		object stored;
		return _data.TryGetValue(key, out stored) ? stored : defaultValue;
	}

	public float getFloat(string key, float defaultValue)
	{
		float value;
		return get<float>(key, out value) ? value : defaultValue;
	}

	public string getString(string key, string defaultValue)
	{
		string value;
		return get<string>(key, out value) ? value : defaultValue;
	}
}
