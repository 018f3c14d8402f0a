/// <summary>
/// The kind of land at a point of a world; BiomeMapping.biomeColors is indexed by it.
/// </summary>
public enum Biome
{
	None = 0,
	Grassland = 1,
	Desert = 2,
	Tundra = 3,
	Jungle = 4,
	Cave = 5,
}
