using System.Collections.Generic;
using LitJson;

/// <summary>A loot table ("type": "loottable"): "loot": [ { "guid", "charges", "minLevel" } ], the entries given at a level.</summary>
[FactoryAttribute("Tangibles", "loottable")]
public class NestedLootTableData : TangibleData
{
	private readonly JsonData loot;

	public NestedLootTableData(JsonData data) : base(data)
	{
		loot = data.Keys.Contains("loot") ? data["loot"] : null;
	}

	/// <summary>The items of the entries whose minLevel is at most level.</summary>
	public List<Item> getLoot(int level)
	{
		List<Item> items = new List<Item>();
		for (int i = 0; loot != null && loot.IsArray && i < loot.Count; i++)
		{
			string guid;
			int charges, minLevel;
			getString(loot[i], "guid", out guid);
			if (!getInt(loot[i], "charges", out charges))
				charges = 1;
			getInt(loot[i], "minLevel", out minLevel);
			if (minLevel <= level)
				items.Add(new Item { TangibleGUID = guid, Charges = charges });
		}
		return items;
	}
}
