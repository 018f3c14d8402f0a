using LitJson;

/// <summary>
/// A kind of dungeon room in its dungeon's data: the world file it is, its door count (door 0 leads
/// back toward the entry, the others on), its type, whether the layout must hold it ("required"),
/// may hold it once ("unique"), from which depth ("minDepth"), and the loot table of its boss.
/// </summary>
public class RoomInfo
{
	public string worldFileName;
	public int doorCount = 1;
	public RoomType roomType;
	public bool required;
	public bool unique;
	public int minDepth;
	public string lootTable;

	public RoomInfo()
	{
	}

	public RoomInfo(JsonData json)
	{
		TangibleData.getString(json, "worldFileName", out worldFileName);
		if (!TangibleData.getInt(json, "doorCount", out doorCount))
			doorCount = 1;
		TangibleData.getEnum(json, "roomType", out roomType);
		TangibleData.getBoolean(json, "required", out required);
		TangibleData.getBoolean(json, "unique", out unique);
		TangibleData.getInt(json, "minDepth", out minDepth);
		TangibleData.getString(json, "lootTable", out lootTable);
	}
}
