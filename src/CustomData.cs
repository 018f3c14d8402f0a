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

	/// <summary>The value of key in value (defaultValue when absent); true when it was there.</summary>
	public bool getString(string key, out string value, string defaultValue)
	{
		if(get<string>(key, out value)) return true;
		value = defaultValue;
		return false;
	}

	/// <summary>The value of key in value (defaultValue when absent); true when it was there.</summary>
	public bool getFloat(string key, out float value, float defaultValue)
	{
		if(get<float>(key, out value)) return true;
		value = defaultValue;
		return false;
	}

	public bool getInt(string key, out int value)
	{
		return getInt(key, out value, 0);
	}

	public bool getInt(string key, out int value, int defaultValue)
	{
		float f;
		bool found = getFloat(key, out f, defaultValue);
		value = (int)f;
		return found;
	}

	/// <summary>Writes the count, then each key with a type byte (0 text, 1 bool, 2 int, 3 number, 4 tile points) and its value.</summary>
	public void Flush(System.IO.BinaryWriter writer)
	{
		writer.Write(_data.Count);
		foreach(KeyValuePair<string, object> pair in _data) {
			writer.Write(pair.Key);
			object v = pair.Value;
			if(v is bool) { writer.Write((byte)1); writer.Write((bool)v); }
			else if(v is int) { writer.Write((byte)2); writer.Write((int)v); }
			else if(v is float || v is double || v is long) { writer.Write((byte)3); writer.Write(Convert.ToDouble(v)); }
			else if(v is Point[]) {
				writer.Write((byte)4);
				writer.Write(((Point[])v).Length);
				foreach(Point p in (Point[])v) { writer.Write(p.x); writer.Write(p.y); }
			}
			else { writer.Write((byte)0); writer.Write(v == null ? "" : v.ToString()); }
		}
	}

	/// <summary>Reads what Flush wrote, adding to the values kept.</summary>
	public void Load(System.IO.BinaryReader reader)
	{
		int count = reader.ReadInt32();
		for(int i = 0; i < count; i++) {
			string key = reader.ReadString();
			byte type = reader.ReadByte();
			if(type == 4) {
				Point[] points = new Point[reader.ReadInt32()];
				for(int p = 0; p < points.Length; p++) points[p] = new Point(reader.ReadInt32(), reader.ReadInt32());
				_data[key] = points;
				continue;
			}
			_data[key] = type == 1 ? (object)reader.ReadBoolean() : type == 2 ? (object)reader.ReadInt32() : type == 3 ? (object)reader.ReadDouble() : reader.ReadString();
		}
	}
}
