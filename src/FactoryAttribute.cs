using System;

/// <summary>
/// Registers a class with Factory under a category and a name.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class FactoryAttribute : Attribute
{
	public string category;
	public string name;

	public FactoryAttribute(string category, string name)
	{
		this.category = category;
		this.name = name;
	}
}
