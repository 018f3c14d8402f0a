/*
 * Reads command center settings from JSON and limits where new ones may go. A missing range falls
 * back to 400. On the overworld, placement fails with a warning banner if an existing command
 * center's middle lies within 200 units of the spot; other worlds place freely.
 */
using Lidgren.Network;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

[Factory("Tangibles", "commandCenter")]
public class CommandCenterData : PlaceableData
{
	public float range;

	public int maxSubSystems;

	public string loopSound;

	public CommandCenterData(JsonData data) : base(data)
	{
		TangibleData.getInt(data, "maxSubSystems", out this.maxSubSystems);
		if (!TangibleData.getFloat(data, "range", out this.range))
		{
			// Only range has a fallback; maxSubSystems and loopSound keep whatever the getters
			// leave.
			this.range = 400f;
		}
		TangibleData.getString(data, "loopSound", out this.loopSound);
	}

	public override bool CanPlace(PlayerEntity placer, EdgeDynamicWorld world, int x, int y)
	{
		if (world == EGame.i.getOverworld())
		{
			List<Placeable> placeables = EGame.i.GetUniversalPlaceables().GetPlaceables("CommandCenter");
			List<CommandCenter> list = new List<CommandCenter>();
			if (placeables != null)
			{
				for (int i = 0; i < placeables.Count; i++)
				{
					list.Add(placeables[i].script as CommandCenter);
				}
			}
			Vector2 spotPosition = new Vector2(x, y);
			foreach (CommandCenter current in list)
			{
				Vector2 offsetToCenter = current.placeable.Middle - spotPosition;
				// The squared length is compared against 200 squared to avoid a square root: a
				// middle at (100, 100) and a spot at (250, 200) give an offset of (-150, -100),
				// 32500 < 40000, so placement is refused.
				if (offsetToCenter.sqrMagnitude < 40000f)
				{
					BannerTextUIAPI.AddWarningBannerText("A command center is too close to this spot.");
					return false;
				}
			}
		}
		return true;
	}

	protected override ElementLayout _GetToolTip(Item item, bool addIcon)
	{
		ElementLayout toolTip = base._GetToolTip(item, addIcon);
		toolTip.AddLineBreak();
		toolTip.AddParagraph("The command center can manage all activity within the immediate area - including the status of energy grids, sub-systems and holodeck security.\n", "GUIFont");
		toolTip.AddLineBreak();
		toolTip.AddParagraph("Control Mode: Click to control subsystems in the area.", "MiddleLeft");
		toolTip.AddParagraph("Security Mode: Click to create and manage holodeck rules.", "MiddleLeft");
		return toolTip;
	}
}
