using System;
using System.Collections.Generic;

/// <summary>
/// Registers a class as one of a set of shared instances (tool components, item defines), under a
/// category and a name: Get hands out the one instance of each, made on first use.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SingletonSetAttribute : Attribute
{
	public string category;
	public string name;
	static Dictionary<string, object> instances;

	public SingletonSetAttribute(string category, string name)
	{
		this.category = category;
		this.name = name;
	}

	/// <summary>The instance registered under that category and name (ignoring case), or null.</summary>
	public static T Get<T>(string category, string name) where T : class
	{
		if (instances == null)
		{
			var all = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (Type type in typeof(SingletonSetAttribute).Assembly.GetTypes())
				foreach (SingletonSetAttribute a in type.GetCustomAttributes(typeof(SingletonSetAttribute), false))
					all[a.category + "/" + a.name] = Activator.CreateInstance(type);
			instances = all;
		}
		object instance;
		return name != null && instances.TryGetValue(category + "/" + name, out instance) ? instance as T : null;
	}
}
