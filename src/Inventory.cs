/// <summary>
/// The player's inventory: a place for each of SlotInfo's 128 inventory slots, of which the first
/// PlayerAttribute.InventorySize are in use (activeCount).
/// </summary>
public class Inventory : Sack
{
	public Inventory() : base(SlotInfo.inventorySlots.Length)
	{
	}

	/// <summary>The charges of that GUID in the places in use.</summary>
	public int getTotal(string guid)
	{
		return CountOf(new Item { TangibleGUID = guid });
	}

	/// <summary>Inserts it, merging with stacks of the same item (see Sack.Insert).</summary>
	public bool Insert(Item item, bool notify)
	{
		return Insert(item, notify, true);
	}

	/// <summary>Takes up to count charges of the item's GUID, as many as there are; returns how many.</summary>
	public int RemoveCraftingItems(Item item, int count)
	{
		int taken = System.Math.Min(getTotal(item.TangibleGUID), count);
		RemoveCharge(item.TangibleGUID, taken);
		return taken;
	}

	/// <summary>Takes that many charges of the GUID, from the first places on; false, with nothing taken, when there are fewer.</summary>
	public bool RemoveCharge(string guid, int count)
	{
		if (getTotal(guid) < count)
			return false;
		for (int i = 0; i < System.Math.Min(activeCount, Count) && count > 0; i++)
		{
			if (items[i].isEmpty() || items[i].TangibleGUID != guid || items[i].serialID != 0)
				continue;
			int take = System.Math.Min(count, items[i].Charges);
			items[i].Charges -= take;
			count -= take;
			if (items[i].Charges <= 0)
				items[i].Empty(true);
		}
		return true;
	}
}
