/*
 * Holds an item processor's settings read from its JSON definition. These are the input resource
 * prefix, the output item GUID, the number of input charges consumed per output item, and optional
 * flags, a sound and a codex book. The constructor sets needUpdate and names "ItemProcessor" as
 * its placeable script.
 */
using UnityEngine;
using LitJson;

[Factory("Tangibles", "itemProcessor")]
public class ItemProcessorData : PlaceableData
{
    public string inputResource1 = string.Empty;
    public string outputGUID = string.Empty;

    /// <summary>
    /// This is the number of input charges consumed for each output item. MakeItems divides by it.
    /// </summary>
    public int inputRatio1 = 10;


    public bool requirePowered;
    public bool requireCommandCenter;
    public bool requirePressurization;
    public bool requireTerraformed;

    public string loopSound;

	public string codexBook;

    public ItemProcessorData(JsonData json)
        : base(json)
    {
	 	TangibleData.getBoolean(json, "requirePowered", out requirePowered);
        TangibleData.getBoolean(json, "requireCommandCenter", out requireCommandCenter);
        TangibleData.getBoolean(json, "requirePressurization", out requirePressurization);
        TangibleData.getBoolean(json, "requireTerraformed", out requireTerraformed);

		TangibleData.getString(json, "inputResource1", out inputResource1);
        TangibleData.getString(json, "outputGUID", out outputGUID); // the item guid to produce

        TangibleData.getInt(json, "inputRatio1", out inputRatio1);

        TangibleData.getString(json, "loopSound", out loopSound);

		TangibleData.getString(json, "codexBook", out codexBook);
		
		needUpdate = true;
        placeableScript = "ItemProcessor";
    }
    
    /// <summary>
    /// Returns the base tooltip unchanged.
    /// </summary>
    protected override ElementLayout _GetToolTip(Item item, bool addIcon)
    {
        ElementLayout layout = base._GetToolTip(item, addIcon);


        return layout;
    }

}
