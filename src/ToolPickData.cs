using System.Reflection;
using LitJson;

/// <summary>
/// A laser pick's data ("type": "ToolPick", "behaviour": "ToolPick"): how long its beam is
/// ("beamLength", default 9), the splash it digs around the target ("beamPattern": 0 none, 1 cross,
/// 2 square, at "patternModifier" of the speed, default 0.5), its sounds, and the dig speed of each
/// material on each layer (fore*/back* as ToolPick.GetDigSpeed reads them: the higher, the slower;
/// a material not given digs at "digSpeed", default 5).
/// </summary>
[FactoryAttribute("Tangibles", "ToolPick")]
public class ToolPickData : ToolData
{
	public float beamLength = 9f, patternModifier = 0.5f;
	public int beamPattern;
	public string crushSound, deepSound, endSound, steamSound;
	/// <summary>
	/// Each name is its JSON key, read by reflection in the constructor. An absent key takes the
	/// digSpeed value.
	/// </summary>
	public float forStructArtificalAutomation, foreAluminum, foreBiomass, foreClay, foreDarkMatter, foreDirt, foreHallowStone, foreHallowStoneWindow,
			foreHallowWood, foreHallowWoodPiller, foreHallowWoodWindow, foreIce, foreMud, foreNestCrab, foreNestJelly, foreNestRaptor, foreNestZombie,
			forePrimalCrimVine, forePrimalPod, forePrimalVine, forePromethium, foreRadium, foreRock, foreStructAluminum, foreStructArkPlatform,
			foreStructArtificalEgyptian, foreStructArtificalFantic, foreStructArtificalHeadHunter, foreStructAutomotopiaCleanWhite, foreStructAutomotopiaCooler,
			foreStructAutomotopiaCordWall, foreStructAutomotopiaPowerBeam, foreStructAutomotopiaWindowBeam, foreStructAutomotopiaWindowGrate, foreStructBiomass,
			foreStructCandyCane, foreStructClay, foreStructDarkMatter, foreStructDirt, foreStructHeadHunterBamboo, foreStructHeadHunterDetail,
			foreStructHeadHunterGlyph, foreStructHeadHunterTech, foreStructHeadHunterTile, foreStructHeadHunterWindow, foreStructIce, foreStructLab,
			foreStructLabWindow, foreStructLivingWindow, foreStructMud, foreStructPenguinHeat, foreStructPenguinIceBlock, foreStructPenguinOrwhite,
			foreStructPenguinPipeline, foreStructPenguinTech, foreStructPenguinWindow, foreStructPromethium, foreStructRadium, foreStructRock,
			foreStructTerraformPipe, foreStructTerraformWindow, foreStructTerraformZag, foreStructTitanium, foreStructUranium, foreTitanium, foreUranium;
	/// <summary>
	/// Mirrors the fore fields for the back layer, plus backStructural, which has no fore
	/// counterpart.
	/// </summary>
	public float backAluminum, backBiomass, backClay, backDarkMatter, backDirt, backHallowStone, backHallowStoneWindow, backHallowWood,
			backHallowWoodPiller, backHallowWoodWindow, backIce, backMud, backNestCrab, backNestJelly, backNestRaptor, backNestZombie, backPrimalCrimVine,
			backPrimalPod, backPrimalVine, backPromethium, backRadium, backRock, backStructAluminum, backStructArkPlatform, backStructArtificalAutomation,
			backStructArtificalEgyptian, backStructArtificalFantic, backStructArtificalHeadHunter, backStructAutomotopiaCleanWhite, backStructAutomotopiaCooler,
			backStructAutomotopiaCordWall, backStructAutomotopiaPowerBeam, backStructAutomotopiaWindowBeam, backStructAutomotopiaWindowGrate, backStructBiomass,
			backStructCandyCane, backStructClay, backStructDarkMatter, backStructDirt, backStructHeadHunterBamboo, backStructHeadHunterDetail,
			backStructHeadHunterGlyph, backStructHeadHunterTech, backStructHeadHunterTile, backStructHeadHunterWindow, backStructIce, backStructLab,
			backStructLabWindow, backStructLivingWindow, backStructMud, backStructPenguinHeat, backStructPenguinIceBlock, backStructPenguinOrwhite,
			backStructPenguinPipeline, backStructPenguinTech, backStructPenguinWindow, backStructPromethium, backStructRadium, backStructRock,
			backStructTerraformPipe, backStructTerraformWindow, backStructTerraformZag, backStructTitanium, backStructUranium, backStructural, backTitanium,
			backUranium;

	public ToolPickData(JsonData json) : base(json)
	{
		float speed;
		// The fallback for every material key absent from the JSON. Without digSpeed it is 5.
		if (!getFloat(json, "digSpeed", out speed))
			speed = 5f;
		// The prefix "for" also covers forStructArtificalAutomation. Any new public float starting
		// with "for" or "back" becomes a dig-speed key too.
		foreach (FieldInfo field in typeof(ToolPickData).GetFields())
		{
			float value;
			if (field.FieldType == typeof(float) && (field.Name.StartsWith("for") || field.Name.StartsWith("back")))
				field.SetValue(this, getFloat(json, field.Name, out value) ? value : speed);
		}
		// Reusing speed is harmless because the material loop has already consumed it. beamLength
		// and patternModifier keep 9 and 0.5 unless given.
		if (getFloat(json, "beamLength", out speed))
			beamLength = speed;
		if (getFloat(json, "patternModifier", out speed))
			patternModifier = speed;
		getInt(json, "beamPattern", out beamPattern);
		getString(json, "crushSound", out crushSound);
		getString(json, "deepSound", out deepSound);
		getString(json, "endSound", out endSound);
		getString(json, "steamSound", out steamSound);
	}
}
