using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds the classes registered with [FactoryAttribute(category, name)], through a compiled
/// constructor call (ActivatorFactory) chosen by the number of arguments. Names match ignoring case
/// (data names "ItemProcessor" for the script registered as "itemProcessor").
/// </summary>
public class Factory
{
	static Dictionary<string, Type> types;
	static readonly Dictionary<string, ObjectActivator<object>> activators = new Dictionary<string, ObjectActivator<object>>();

	static Dictionary<string, Type> Types
	{
		get {
			if(types == null) {
				types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				foreach(Type type in typeof(Factory).Assembly.GetTypes()) {
					foreach(FactoryAttribute attribute in type.GetCustomAttributes<FactoryAttribute>(false)) {
						types[attribute.category + "/" + attribute.name] = type;
					}
				}
			}
			return types;
		}
	}

	public static bool Has(string category, string name)
	{
		return name != null && Types.ContainsKey(category + "/" + name);
	}

	/// <summary>Null when nothing is registered under that name.</summary>
	public static T Create<T>(string category, string name, params object[] args) where T : class
	{
		Type type;
		if(name == null || !Types.TryGetValue(category + "/" + name, out type)) {
			return null;
		}
		string key = category + "/" + name + "/" + args.Length;
		ObjectActivator<object> activator;
		if(!activators.TryGetValue(key, out activator)) {
			foreach(ConstructorInfo ctor in type.GetConstructors()) {
				if(ctor.GetParameters().Length == args.Length) {
					activator = ActivatorFactory.GetActivator<object>(ctor);
					break;
				}
			}
			activators[key] = activator;
		}
		return activator == null ? null : activator(args) as T;
	}
}
