using UnityEngine;

/// <summary>
/// An item lying in a world. It falls onto the ground like any entity, and the first player whose
/// box overlaps it (after a short pickup delay, so a dropped item is not taken straight back)
/// picks it up: the item goes into the player's inventory and leaves the world.
/// </summary>
public class WorldItem : Entity
{
	/// <summary>Seconds after creation before a player can pick the item up.</summary>
	public const double PickupDelay = 1.0;

	public Item item;
	private Timer pickupTimer = new Timer(PickupDelay);

	public WorldItem()
	{
		size = new Vector2(0.5f, 0.5f);
		maxVel = new Vector2(10f, 20f);
		name = "item";
		entityTypeID = EntityType.Item;
	}

	/// <summary>
	/// Puts the item in the world with its box centred on (x, y) and adds it to world.entities.
	/// </summary>
	public static WorldItem CreateWorldItem(float x, float y, EdgeDynamicWorld world, Item item)
	{
		WorldItem worldItem = new WorldItem();
		worldItem.item = item;
		if (item != null && !string.IsNullOrEmpty(item.Name))
			worldItem.name = item.Name;
		worldItem.pos = new Vector2(x, y - worldItem.size.y / 2f);
		worldItem.last = worldItem.pos;
		if (world != null)
			world.addEntity(worldItem);
		return worldItem;
	}

	public override void update()
	{
		if (_killed || currentWorld == null)
			return;
		if (item == null || item.isEmpty())
		{
			kill();
			return;
		}
		if (!pickupTimer.expired())
			return;
		foreach (Entity e in currentWorld.entities)
		{
			PlayerEntity player = e as PlayerEntity;
			if (player != null && !player._killed && Overlaps(player))
			{
				if (PickUp(player))
					return;
			}
		}
	}

	/// <summary>Using the item picks it up at once.</summary>
	public override void Activate(PlayerEntity activator)
	{
		if (activator != null && !_killed)
			PickUp(activator);
	}

	/// <summary>Gives the item to the player; true when it left the world. On a client the host picks up.</summary>
	public bool PickUp(PlayerEntity player)
	{
		if (gc.net.IsClient)
			return false;
		if (item == null || item.isEmpty() || player.insertItem(item, true) || item.isEmpty())
		{
			kill();
			return true;
		}
		return false;
	}
}
