using LitJson;
using UnityEngine;

/// <summary>
/// A hand tool's data ("type": "tool", or a subclass's type): "behaviour", the Factory "Tools" name
/// of the Tool held (ToolPick, ToolSaw, ComponentBasedTool), its "sprite", "laserFX" (the LaserData
/// GUID of its beam; empty: the tool's default) and where ToolRenderer draws it ("toolOffset",
/// "toolPivot", "toolMuzzle": [x, y]; the muzzle defaults to [1.5, 0]).
/// </summary>
[FactoryAttribute("Tangibles", "tool")]
public class ToolData : TangibleData
{
	public string behaviour, sprite, laserFX;
	public Vector2 toolOffset, toolPivot, toolMuzzle;

	public ToolData(JsonData json) : base(json)
	{
		getString(json, "behaviour", out behaviour);
		getString(json, "sprite", out sprite);
		if (!getString(json, "laserFX", out laserFX))
			laserFX = string.Empty;
		getVector2(json, "toolOffset", out toolOffset);
		getVector2(json, "toolPivot", out toolPivot);
		if (!getVector2(json, "toolMuzzle", out toolMuzzle))
			toolMuzzle = new Vector2(1.5f, 0f);
	}
}
