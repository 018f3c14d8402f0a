using System.Collections.Generic;
using LitJson;

/// <summary>
/// A crafting recipe ("recipe"): the item it makes (result) and what it takes (requirements, each
/// an amount of a resource type). A reforge upgrades an item instead of making a new one.
/// </summary>
[FactoryAttribute("Tangibles", "recipe")]
public class SchematicData : TangibleData
{
	public class Requirement
	{
		public string type;
		public int amount;
	}

	public string result;
	public bool isReforge;
	public Requirement[] requirements = new Requirement[0];

	public SchematicData(JsonData data) : base(data)
	{
		getString(data, "result", out result);
		getBoolean(data, "isReforge", out isReforge);
		List<Requirement> list = new List<Requirement>();
		if (data.Keys.Contains("requirements") && data["requirements"] != null && data["requirements"].IsArray)
		{
			JsonData array = data["requirements"];
			for (int i = 0; i < array.Count; i++)
			{
				Requirement requirement = new Requirement();
				getString(array[i], "type", out requirement.type);
				getInt(array[i], "amount", out requirement.amount);
				list.Add(requirement);
			}
		}
		requirements = list.ToArray();
	}
}
