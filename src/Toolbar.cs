using System.Collections.Generic;

/// <summary>
/// The 9 toolbar slots and which one is selected. With the setting toolbarInInventory, toolbar
/// slot N is inventory slot N. Without it the toolbar holds its own entries: each names a kind of
/// item in the inventory (set by dragging or quick-equipping it), and its charges follow how many
/// of it the inventory holds (0 leaves the entry, shown faded, until more come).
/// </summary>
public class Toolbar : Sack
{
	public const int Size = 9;

	private readonly Inventory inventory;
	private int selectedSlot;

	public Toolbar(Inventory inventory) : base(Size)
	{
		this.inventory = inventory;
	}

	public int SelectedSlot
	{
		get { return selectedSlot; }
	}

	private static bool InInventory
	{
		get { return EGame.i != null && EGame.i.getSettings() != null && EGame.i.getSettings().toolbarInInventory; }
	}

	public void SetSelectedSlot(int slot)
	{
		if (slot < 0 || slot >= Size)
			return;
		selectedSlot = slot;
		RefreshSelected(InInventory);
	}

	/// <summary>Selects the slot to the left, wrapping from the first to the last.</summary>
	public void ShiftLeft()
	{
		SetSelectedSlot((selectedSlot + Size - 1) % Size);
	}

	/// <summary>Selects the slot to the right, wrapping from the last to the first.</summary>
	public void ShiftRight()
	{
		SetSelectedSlot((selectedSlot + 1) % Size);
	}

	/// <summary>The toolbar entry naming that item (same GUID and serial), or -1.</summary>
	public int GetToolbarReference(Item item)
	{
		if (item == null || string.IsNullOrEmpty(item.TangibleGUID))
			return -1;
		for (int i = 0; i < Size; i++)
		{
			if (items[i].TangibleGUID == item.TangibleGUID && items[i].serialID == item.serialID)
				return i;
		}
		return -1;
	}

	/// <summary>Clears the entry naming that item; the item itself stays in the inventory.</summary>
	public void ClearToolbarReference(Item item)
	{
		int index = GetToolbarReference(item);
		if (index != -1)
			items[index].Empty(true);
	}

	/// <summary>Makes entry slot name the item, with the inventory's count of it.</summary>
	public void SetToolbarSlot(Item item, int slot)
	{
		if (slot < 0 || slot >= Size)
			return;
		if (item == null || item.isEmpty())
		{
			items[slot].Empty(true);
			return;
		}
		items[slot].Set(item, true);
		Sync();
	}

	/// <summary>
	/// The item the player holds: with toolbarInInventory the inventory item under the selected slot;
	/// otherwise the first inventory stack of the selected entry's item. Never null: an empty Item when
	/// nothing is held.
	/// </summary>
	public Item GetSelectedItem(bool inInventory)
	{
		if (inInventory)
			return selectedSlot < inventory.Count ? inventory[selectedSlot] : new Item();
		Item entry = items[selectedSlot];
		if (string.IsNullOrEmpty(entry.TangibleGUID))
			return new Item();
		int count = inventory.activeCount < inventory.Count ? inventory.activeCount : inventory.Count;
		for (int i = 0; i < count; i++)
		{
			Item held = inventory[i];
			if (!held.isEmpty() && held.TangibleGUID == entry.TangibleGUID && held.serialID == entry.serialID)
				return held;
		}
		return new Item();
	}

	/// <summary>Sets each entry's charges to the inventory's count of its item (own entries only).</summary>
	public void Sync()
	{
		if (InInventory)
			return;
		for (int i = 0; i < Size; i++)
		{
			Item entry = items[i];
			if (string.IsNullOrEmpty(entry.TangibleGUID))
				continue;
			TangibleData data = entry.getTangibleData();
			int count;
			if (data != null && data.maxStack > 1)
			{
				count = inventory.CountOf(entry);
			}
			else
			{
				Item first = FirstInInventory(entry);
				count = first != null ? first.Charges : 0;
			}
			if (entry.Charges != count)
			{
				entry.Charges = count;
				SetHalfAlpha(i, count == 0);
			}
		}
	}

	private Item FirstInInventory(Item entry)
	{
		int count = inventory.activeCount < inventory.Count ? inventory.activeCount : inventory.Count;
		for (int i = 0; i < count; i++)
		{
			if (!inventory[i].isEmpty() && inventory[i].TangibleGUID == entry.TangibleGUID && inventory[i].serialID == entry.serialID)
				return inventory[i];
		}
		return null;
	}

	private static void SetHalfAlpha(int index, bool half)
	{
		List<ItemSlot> slots = ItemSlot.GetSlots(SlotInfo.toolbarSlots[index]);
		if (slots == null)
			return;
		foreach (ItemSlot slot in slots)
			slot.halfAlpha = half;
	}

	/// <summary>Tells the UI page which toolbar slot is selected.</summary>
	public void RefreshSelected(bool inInventory)
	{
		if (UIManager.v != null)
			UIManager.v.TriggerEvent("Toolbar.Select", selectedSlot, inInventory);
	}

	/// <summary>
	/// The toolbarInInventory setting changed: the toolbar's UI slots show the inventory's first 9
	/// items, or the toolbar's own entries again.
	/// </summary>
	public void ToolbarSettingsChanged(bool inInventory)
	{
		for (int i = 0; i < Size && i < SlotInfo.toolbarSlots.Length; i++)
		{
			List<ItemSlot> slots = ItemSlot.GetSlots(SlotInfo.toolbarSlots[i]);
			if (slots == null)
				continue;
			Item shown = inInventory ? inventory[i] : items[i];
			foreach (ItemSlot slot in slots)
			{
				slot.sack = this;
				slot.halfAlpha = !inInventory && !string.IsNullOrEmpty(shown.TangibleGUID) && shown.Charges == 0;
				slot.SetItem(shown);
			}
		}
		if (!inInventory)
			Sync();
	}
}
