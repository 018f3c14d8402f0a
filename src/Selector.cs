using UnityEngine;

/// <summary>
/// The entity under the player's mouse: the nearest other entity whose box is within Range of the
/// target position, or null. The Use key activates it. The page hears the hover text of the
/// placeable under the mouse ("placeable.hover", "" over none) when it changes.
/// </summary>
public class Selector
{
	public const float Range = 1f;

	private readonly PlayerEntity player;

	public Entity selectedEntity;
	private string hoverText;

	public Selector(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>Each frame, before the controls.</summary>
	public void Update()
	{
		selectedEntity = null;
		EdgeDynamicWorld world = player.currentWorld;
		if (world == null || gc.system == null || gc.system.defaultCamera == null)
			return;
		Vector2 target = player.GetTargetPosition();
		Placeable placeable = world.placeableLayer.GetPlaceable(new Point((int)target.x, (int)target.y));
		string text = placeable == null ? "" : placeable.script == null ? placeable.NameTag : placeable.script.GetHoverText();
		if (text != hoverText && UIManager.v != null)
			UIManager.v.TriggerEvent("placeable.hover", hoverText = text);
		float best = Range;
		foreach (Entity e in world.entities)
		{
			if (e == player || e._killed)
				continue;
			float dx = Mathf.Max(Mathf.Max(e.Left - target.x, 0f), target.x - e.Right);
			float dy = Mathf.Max(Mathf.Max(e.Top - target.y, 0f), target.y - e.Bottom);
			float distance = new Vector2(dx, dy).magnitude;
			if (distance <= best)
			{
				best = distance;
				selectedEntity = e;
			}
		}
	}
}
