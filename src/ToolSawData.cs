/*
 * Reads saw settings from tool JSON and, for each key the getter reports missing, assigns a fixed
 * default.
 */
using LitJson;
using UnityEngine;
[Factory("Tangibles", "ToolSaw")]
public class ToolSawData : ToolData
{
	public int damageApplied;
	public string cuttingSound;
	public string idleSound;
	public float length = 10f;
	public int dropMod = 5;
	public string overlayFx = string.Empty;

	public ToolSawData(JsonData json) : base(json)
	{
		if (!TangibleData.getInt(json, "damageApplied", out this.damageApplied))
		{
			this.damageApplied = 5;
		}
		if (!TangibleData.getFloat(json, "length", out this.length))
		{
			this.length = 10f;
		}
		// When the key is absent, this branch sets 0, replacing the field initializer of 5.
		if (!TangibleData.getInt(json, "dropMod", out this.dropMod))
		{
			this.dropMod = 0;
		}
		// The key here is lowercase "overlayfx". ToolSaw skips the overlay only when the value is
		// an empty string.
		if (!TangibleData.getString(json, "overlayfx", out this.overlayFx))
		{
			this.overlayFx = "sfx_saw_sparksWhine";
		}
		if (!TangibleData.getString(json, "cuttingSound", out this.cuttingSound))
		{
			this.cuttingSound = "sfx_saw_drill";
		}
		if (!TangibleData.getString(json, "idleSound", out this.idleSound))
		{
			this.idleSound = "sfx_saw_drop";
		}
	}
}
