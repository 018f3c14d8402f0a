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
	// Natural ores.
	Aluminum, Titanium, Uranium, Radium, Promethium, DarkMatter, Biomass, Chromium, Cardice,
	// Plants and crystals growing on the ground: cut with a saw (FormationManager), not dug.
	Formation,
	// Built and found structures.
	ArtificalAutomation, ArtificalEgyptian, ArtificalFantic, ArtificalHeadHunter,
	StructureHeadHunterBamboo, StructureHeadHunterDetail, StructureHeadHunterGlyph, StructureHeadHunterTech,
	StructureHeadHunterTile, StructureHeadHunterWindow, StructurePenguinHeat, StructurePenguinIceBlock,
	StructurePenguinOrWhite, StructurePenguinPipeline, StructurePenguinTech, StructurePenguinWindow,
	StructureCandyCane, StructureAutomotopiaCleanWhite, StructureAutomotopiaCooler, StructureAutomotopiaCordWall,
	StructureAutomotopiaPowerBeam, StructureAutomotopiaWindowBeam, StructureAutomotopiaWindowGrate,
	PrimalCrimvine, PrimalPod, PrimalVine, Lab, LabWindow, LivingWindow,
	NestCrab, NestJelly, NestRaptor, NestZombie, TerraformPipe, TerraformWindow, TerraformZag,
	HallowStone, HallowStoneWindow, HallowWood, HallowWoodPiller, HallowWoodWindow,
}
