using LitJson;

/// <summary>
/// A tile material's data ("type": "tile"): its "tileType" (a TerrainType name), the particle
/// sprite its debris shows ("tileParticle"), how much damage removes it ("health", default 100)
/// and the item it leaves when dug with loot ("loot": an item GUID).
/// </summary>
[FactoryAttribute("Tangibles", "tile")]
public class TileData : TangibleData
{
	public TerrainType tileType;
	public string tileParticle;
	public string loot;
	public int health = 100;

	public TileData(JsonData data) : base(data)
	{
		getEnum(data, "tileType", out tileType);
		getString(data, "tileParticle", out tileParticle);
		getString(data, "loot", out loot);
		if (!getInt(data, "health", out health))
			health = 100;
	}
}
