/// <summary>
/// Takes placeables back: the Retrieve key on a placeable whose script allows it (CanRemove) and
/// whose data is recoverable removes it from the world and gives its item to the player, or drops
/// the item there when the inventory is full. A client asks its host, which gives the item back.
/// </summary>
public class PlaceableManpulator
{
	private readonly PlayerEntity player;

	public PlaceableManpulator(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>True when the placeable was taken.</summary>
	public bool TargetPlaceable(Placeable placeable)
	{
		if (placeable == null || placeable.data == null || !placeable.data.recoverable)
			return false;
		if (gc.net.IsClient)
		{
			player.Network.RetrievePlaceable((ushort)placeable.area[0].x, (ushort)placeable.area[0].y);
			return false;
		}
		if (placeable.script != null && !placeable.script.CanRemove(player))
			return false;
		EdgeDynamicWorld world = placeable.world ?? player.EOSWorld;
		if (world == null || !world.placeableLayer.RemovePlaceable(placeable))
			return false;
		Item item = new Item { TangibleGUID = placeable.data.guid, Charges = 1 };
		if (!player.insertItem(item, true))
			WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, world, item);
		player.Stats.quests.SendGameEvent(QuestGameEvent.RetrievedPlaceable);
		return true;
	}
}
