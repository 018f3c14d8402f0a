/// <summary>
/// A fixed row of item places (Count). Only the first activeCount of them are in use (a chest's
/// visible slots, the inventory's current size). Each place is one Item object for the sack's whole
/// life: the UI slots are bound to those objects, and moving items copies contents between them.
/// </summary>
public class Sack
{
	protected readonly Item[] items;

	/// <summary>How many of the places, from the first, are in use.</summary>
	public int activeCount;

	public Sack(int size)
	{
		items = new Item[size < 0 ? 0 : size];
		for (int i = 0; i < items.Length; i++)
			items[i] = new Item();
		activeCount = items.Length;
	}

	public int Count
	{
		get { return items.Length; }
	}

	public Item this[int index]
	{
		get { return items[index]; }
	}

	public void SetVisibleSlots(int count)
	{
		activeCount = count < 0 ? 0 : (count > items.Length ? items.Length : count);
	}

	/// <summary>The place holding that very Item object, or -1.</summary>
	public int IndexOf(Item item)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (ReferenceEquals(items[i], item))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Puts a copy of the item's contents into the places in use: with merge, first onto stacks of the
	/// same item up to its tangible's maxStack, then into the first empty places (a stack larger than
	/// maxStack is split). All or nothing: false, with the sack unchanged, when it doesn't all fit. The
	/// item passed in is never changed. The UI slots of the places filled are told, whatever notify says.
	/// </summary>
	public bool Insert(Item item, bool notify, bool merge)
	{
		if (item == null || item.isEmpty())
			return false;
		TangibleData data = item.getTangibleData();
		int max = data != null && data.maxStack > 1 ? data.maxStack : 1;
		int count = activeCount < items.Length ? activeCount : items.Length;

		if (max == 1)
		{
			// Not stackable: the charges are the one item's (uses, ammo), kept whole in one place.
			for (int i = 0; i < count; i++)
			{
				if (items[i].isEmpty())
				{
					items[i].Set(item);
					return true;
				}
			}
			return false;
		}

		int capacity = 0;
		for (int i = 0; i < count; i++)
		{
			if (items[i].isEmpty())
				capacity += max;
			else if (merge && items[i].Equals(item) && items[i].Charges < max)
				capacity += max - items[i].Charges;
		}
		if (capacity < item.Charges)
			return false;

		int remaining = item.Charges;
		if (merge)
		{
			for (int i = 0; i < count && remaining > 0; i++)
			{
				if (!items[i].isEmpty() && items[i].Equals(item) && items[i].Charges < max)
				{
					int add = System.Math.Min(max - items[i].Charges, remaining);
					items[i].Charges += add;
					remaining -= add;
				}
			}
		}
		for (int i = 0; i < count && remaining > 0; i++)
		{
			if (items[i].isEmpty())
			{
				Item part = item.Copy();
				part.Charges = System.Math.Min(max, remaining);
				items[i].Set(part);
				remaining -= part.Charges;
			}
		}
		return true;
	}

	/// <summary>The charges of every item in use that stacks with this one.</summary>
	public int CountOf(Item item)
	{
		int total = 0;
		if (item == null || string.IsNullOrEmpty(item.TangibleGUID))
			return 0;
		int count = activeCount < items.Length ? activeCount : items.Length;
		for (int i = 0; i < count; i++)
		{
			if (!items[i].isEmpty() && items[i].TangibleGUID == item.TangibleGUID && items[i].serialID == item.serialID)
				total += items[i].Charges;
		}
		return total;
	}
}
