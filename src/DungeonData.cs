using LitJson;

/// <summary>
/// A dungeon ("type": "dungeon"): its script ("script", Factory "Dungeons") that lays out its
/// rooms from the entry room ("entry", a RoomInfo), the kinds of room it may use ("rooms"), the
/// world of its exit room ("exitRoom"), how many rooms and how deep ("maxRooms", "maxDepth"), and
/// the seed of its layout ("seed", 0: a new one each time).
/// </summary>
[FactoryAttribute("Tangibles", "dungeon")]
public class DungeonData : TangibleData
{
	public string script;
	public RoomInfo entry;
	public RoomInfo[] rooms;
	public string exitRoom;
	public int maxRooms;
	public int maxDepth;
	public int seed;

	public DungeonData(JsonData data) : base(data)
	{
		getString(data, "script", out script);
		entry = new RoomInfo(data.Keys.Contains("entry") ? data["entry"] : null);
		JsonData list = data.Keys.Contains("rooms") ? data["rooms"] : null;
		rooms = new RoomInfo[list != null && list.IsArray ? list.Count : 0];
		for (int i = 0; i < rooms.Length; i++)
			rooms[i] = new RoomInfo(list[i]);
		getString(data, "exitRoom", out exitRoom);
		getInt(data, "maxRooms", out maxRooms);
		getInt(data, "maxDepth", out maxDepth);
		getInt(data, "seed", out seed);
	}
}
