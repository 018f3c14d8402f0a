using System.Collections.Generic;
using LitJson;

/// <summary>
/// A rank of a research category ("knowledge"): reached when the category's XP gets to
/// xpRequirement. Marked entries are milestones shown on the bar between two ranks rather than
/// ranks of their own. Reaching one learns its schematics and may unlock another category.
/// </summary>
[FactoryAttribute("Tangibles", "knowledge")]
public class KnowledgeData : TangibleData
{
	public KnowledgeCategory category = KnowledgeCategory.Count;
	public int rank;
	public int xpRequirement;
	public string[] schematicGUIDs = new string[0];
	/// <summary>The category this unlocks when reached ("" for none).</summary>
	public string unlockedCategory = string.Empty;
	public bool marked;

	public KnowledgeData(JsonData data) : base(data)
	{
		if (!getEnum<KnowledgeCategory>(data, "category", out category))
			category = KnowledgeCategory.Count;
		getInt(data, "rank", out rank);
		getInt(data, "xpRequirement", out xpRequirement);
		getBoolean(data, "marked", out marked);
		string text;
		if (getString(data, "unlockedCategory", out text) && text != null)
			unlockedCategory = text;
		schematicGUIDs = ReadStrings(data, "schematicGUIDs");
		if (desc == null)
			desc = string.Empty;
	}

	/// <summary>The strings of a JSON array (none when the key is missing).</summary>
	public static string[] ReadStrings(JsonData data, string key)
	{
		List<string> list = new List<string>();
		if (data != null && data.IsObject && data.Keys.Contains(key) && data[key] != null && data[key].IsArray)
		{
			for (int i = 0; i < data[key].Count; i++)
			{
				if (data[key][i] != null && data[key][i].IsString)
					list.Add((string)data[key][i]);
			}
		}
		return list.ToArray();
	}
}
