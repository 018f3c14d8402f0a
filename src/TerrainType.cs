/// <summary>
/// The material of a tile. Empty (0) is nothing; TileRules says which are visible, solid or
/// platforms. Values are stored in the worlds' ushort tile arrays, so new values go at the end.
/// </summary>
public enum TerrainType : ushort
{
	Empty = 0,
	Air = 1,
	Dirt = 2,
	Stone = 3,
	Rock = 4,
	Clay = 5,
	Mud = 6,
	Ice = 7,
	Wall = 8,
	Platform = 9,
	ArkPlatform = 10,
	// Built walls behind a base (background).
	StructureDirt = 11,
	StructureClay = 12,
	StructureMud = 13,
	StructureRock = 14,
	StructureIce = 15,
	StructureAluminum = 16,
	StructureTitanium = 17,
	StructureUranium = 18,
	StructurePromethium = 19,
	StructureRadium = 20,
	StructureDarkMatter = 21,
	StructureBiomass = 22,
	// An impervious training tile: nothing damages it.
	UnoArtificalRustTraining = 23,
}
