using LitJson;

/// <summary>
/// One level of a PlayerUpgrade ("upgrade"): its description, the attributes it adds and the items
/// it gives. Levels count from 0, the first one bought.
/// </summary>
[FactoryAttribute("Tangibles", "upgrade")]
public class UpgradeData : TangibleData
{
	public PlayerUpgrade upgrade;
	public int level;
	public PlayerAttributes attributes;
	/// <summary>GUIDs of items given once when the level is bought (null: none).</summary>
	public string[] gifts;

	public UpgradeData(JsonData data) : base(data)
	{
		getEnum<PlayerUpgrade>(data, "upgrade", out upgrade);
		getInt(data, "level", out level);
		attributes = PlayerAttributes.FromJson(data, "attributes");
		string[] list = KnowledgeData.ReadStrings(data, "gifts");
		gifts = list.Length > 0 ? list : null;
		if (desc == null)
			desc = string.Empty;
	}

	/// <summary>The stand-in for a level the database has no data for: it adds and gives nothing.</summary>
	public static UpgradeData CreateEmpty(PlayerUpgrade upgrade, int level)
	{
		JsonData json = new JsonData();
		json["guid"] = "upgrade_" + upgrade + "_" + level;
		json["type"] = "upgrade";
		json["name"] = upgrade + " " + (level + 1);
		json["desc"] = upgrade + " level " + (level + 1);
		json["upgrade"] = upgrade.ToString();
		json["level"] = level;
		return new UpgradeData(json);
	}
}
