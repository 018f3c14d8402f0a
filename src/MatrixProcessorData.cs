/*
 * Reads a matrix processor's settings from JSON and decides where the processor may be placed and
 * what its tooltip says about biomes. The constructor fills defaults for missing keys, builds the
 * recipe list that MatrixProcessor reads, and names that script in placeableScript. CanPlace and
 * _GetToolTip both treat a missing or empty allowedBiomes list as allowing every biome.
 */
using LitJson;
using UnityEngine;

[Factory("Tangibles", "matrixProcessor")]
public class MatrixProcessorData : PlaceableData
{
    public bool requirePowered;
    public bool requireCommandCenter;
    public bool requirePressurization;
    public bool requireTerraformed;
    public Biome[] allowedBiomes;
    public float timePerItem;
    public int maxHopperSize;
    public MatrixRecipe[] matrixRecipes;
    public string loopSound;
    public string codexBook;

    /// <summary>
    /// Missing timePerItem and maxHopperSize fall back to 20 and 50. In each recipe, any of the
    /// five inputs that getString does not deliver becomes "BLANK", which MatrixProcessor matches
    /// against an empty slot and leaves out of its counts. outputGUID gets no fallback.
    /// </summary>
    public MatrixProcessorData(JsonData json) : base(json)
	{
        // get bools
        TangibleData.getBoolean(json, "requirePowered", out requirePowered);
        TangibleData.getBoolean(json, "requireCommandCenter", out requireCommandCenter);
        TangibleData.getBoolean(json, "requirePressurization", out requirePressurization);
        TangibleData.getBoolean(json, "requireTerraformed", out requireTerraformed);

        // get floats
        if(!TangibleData.getFloat(json, "timePerItem", out timePerItem))
        {
            timePerItem = 20f;
        }

        // get ints
        if(!TangibleData.getInt(json, "maxHopperSize", out maxHopperSize))
        {
            maxHopperSize = 50;
        }

        TangibleData.getString(json, "codexBook", out codexBook);

        TangibleData.getString(json, "loopSound", out loopSound);

        // combination array
        if (json.ContainsKey("matrixRecipes") && json["matrixRecipes"].IsArray)
        {
            matrixRecipes = new MatrixRecipe[json["matrixRecipes"].Count];
            JsonData matrixRecipesJson = json["matrixRecipes"];

            // Add each combination
            for (int recipeIndex = 0; recipeIndex < matrixRecipesJson.Count; recipeIndex++)
            {
                if (!matrixRecipesJson.IsArray)
                    break;

                if (recipeIndex > matrixRecipesJson.Count)
                    break;

                matrixRecipes[recipeIndex] = new MatrixRecipe();
                if (!TangibleData.getString(matrixRecipesJson[recipeIndex], "inputResource1", out matrixRecipes[recipeIndex].inputResource1))
                {
                    matrixRecipes[recipeIndex].inputResource1 = "BLANK";
                }
                if (!TangibleData.getString(matrixRecipesJson[recipeIndex], "inputResource2", out matrixRecipes[recipeIndex].inputResource2))
                {
                    matrixRecipes[recipeIndex].inputResource2 = "BLANK";
                }
                if (!TangibleData.getString(matrixRecipesJson[recipeIndex], "inputResource3", out matrixRecipes[recipeIndex].inputResource3))
                {
                    matrixRecipes[recipeIndex].inputResource3 = "BLANK";
                }
                if (!TangibleData.getString(matrixRecipesJson[recipeIndex], "inputResource4", out matrixRecipes[recipeIndex].inputResource4))
                {
                    matrixRecipes[recipeIndex].inputResource4 = "BLANK";
                }
                if (!TangibleData.getString(matrixRecipesJson[recipeIndex], "inputResource5", out matrixRecipes[recipeIndex].inputResource5))
                {
                    matrixRecipes[recipeIndex].inputResource5 = "BLANK";
                }
                TangibleData.getString(matrixRecipesJson[recipeIndex], "outputGUID", out matrixRecipes[recipeIndex].outputGUID);
            }
        }
		
		// Allowed biomes
		if (json.ContainsKey("allowedBiomes") && json["allowedBiomes"].IsArray)
		{
			// One biome is read per JSON element, by index; CanPlace accepts a tile whose biome
			// equals any entry.
			allowedBiomes = new Biome[json["allowedBiomes"].Count];
			for (int i = 0; i < allowedBiomes.Length; i++)
			{
				TangibleData.getEnum<Biome>(json["allowedBiomes"], i, out allowedBiomes[i]);
			}
		}

		// -- never delete this.
		needUpdate = true;
        placeableScript = "MatrixProcessor";
	}

    /// <summary>
    /// An empty or missing list lets the processor be placed anywhere; otherwise the biome at (x,
    /// y) must appear in the list.
    /// </summary>
    public override bool CanPlace(PlayerEntity placer, EdgeDynamicWorld world, int x, int y)
	{
		if (allowedBiomes == null || allowedBiomes.Length == 0)
			return true;

		Biome b = world.GetBiome(x, y);

		for (int i = 0; i < allowedBiomes.Length; ++i)
		{
			if (allowedBiomes[i] == b)
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Adds one biome line to the base tooltip, with each name followed by "; ", so biomes A and B
    /// give "Biomes: A; B; ". Nothing is added when there is no local player or when the item's
    /// data is not MatrixProcessorData.
    /// </summary>
    protected override ElementLayout _GetToolTip(Item item, bool addIcon)
	{
		ElementLayout elementLayout = base._GetToolTip(item, addIcon);

		PlayerEntity player = EGame.i.getLocalPlayer();
		if (player == null)
			return elementLayout;

		MatrixProcessorData processorData = item.getTangibleData() as MatrixProcessorData;
		if (processorData == null)
			return elementLayout;

		// Without a list CanPlace allows any biome.
		if (processorData.allowedBiomes == null || processorData.allowedBiomes.Length == 0)
		{
			elementLayout.AddParagraph("All biomes are allowed.", "warningText");
			return elementLayout;
		}

		string biomeString = string.Empty;

		for (int i = 0; i < processorData.allowedBiomes.Length; i++)
		{
			biomeString += processorData.allowedBiomes[i].ToString() + "; ";
		}

		elementLayout.AddParagraph("Biomes: " + biomeString, "warningText");
		return elementLayout;
	}
}
