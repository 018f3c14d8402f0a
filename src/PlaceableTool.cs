using UnityEngine;

/// <summary>
/// What a player holding a placeable's item has in hand: a click places it with its top-left tile
/// under the mouse (PlaceableLayer.PlacePlaceable), using up one of the item; a client's host
/// places it too.
/// </summary>
public class PlaceableTool : Tool
{
	public PlaceableData data;

	public override void OnMouseDown()
	{
		if (owner == null || owner.currentWorld == null || owner.Container.inventory.getTotal(data.guid) < 1)
			return;
		Vector2 at = owner.GetTargetPosition();
		owner.Network.PlacePlaceable(data.guid, (int)Mathf.Floor(at.x), (int)Mathf.Floor(at.y));
		if (owner.currentWorld.placeableLayer.PlacePlaceable(data, (int)Mathf.Floor(at.x), (int)Mathf.Floor(at.y), owner) != null)
			owner.Container.inventory.RemoveCharge(data.guid, 1);
	}
}
