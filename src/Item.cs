using System.Collections.Generic;

/// <summary>
/// A stack of one kind of thing: its tangible's GUID and how many (Charges). An Item object stays
/// in its place (a sack slot, the trash, a world item) and its contents change: Set copies another
/// item's contents into it, Empty clears it. The UI slots showing an item (ItemSlot.SetItem) are
/// told when its contents change.
/// </summary>
public class Item
{
	public string TangibleGUID;
	/// <summary>A name of its own (a saved map's name), shown instead of the tangible's.</summary>
	public string name;
	/// <summary>Tells apart single items of one kind that carry their own data; 0 for plain stacks.</summary>
	public ulong serialID;
	public CustomData customData = new CustomData();
	/// <summary>Its own tint (a recombined cell's).</summary>
	public UnityEngine.Color32 color = new UnityEngine.Color32(255, 255, 255, 255);

	/// <summary>A new empty item (each use is its own object, as items are filled in place).</summary>
	public static Item ItemEmpty
	{
		get { return new Item { charges = 0 }; }
	}

	private int charges = 1;
	private List<ItemSlot> slots;

	public int Charges
	{
		get { return charges; }
		set
		{
			if (charges == value)
				return;
			charges = value;
			RefreshSlots();
		}
	}

	/// <summary>Its own name, else the tangible's, else the GUID.</summary>
	public string Name
	{
		get
		{
			if (!string.IsNullOrEmpty(name))
				return name;
			TangibleData data = getTangibleData();
			if (data != null && !string.IsNullOrEmpty(data.name))
				return data.name;
			return TangibleGUID ?? string.Empty;
		}
	}

	/// <summary>A single item with data of its own (a serial), which never stacks.</summary>
	public bool Unique
	{
		get { return serialID != 0; }
	}

	/// <summary>No GUID or no charges left.</summary>
	public bool isEmpty()
	{
		return string.IsNullOrEmpty(TangibleGUID) || charges <= 0;
	}

	/// <summary>
	/// Clears the item; the slots showing it show it empty. Nothing is created elsewhere: an item that
	/// only mirrors another (a toolbar entry) leaves the one it mirrors where it is, whatever
	/// returnToInventory says.
	/// </summary>
	public void Empty(bool returnToInventory = false)
	{
		TangibleGUID = null;
		name = null;
		serialID = 0;
		color = new UnityEngine.Color32(255, 255, 255, 255);
		charges = 0;
		customData = new CustomData();
		RefreshSlots();
	}

	/// <summary>A new item with the same contents (its custom data copied, not shared).</summary>
	public Item Copy()
	{
		Item copy = new Item();
		copy.CopyFrom(this);
		return copy;
	}

	/// <summary>Copies other's contents into this item (null empties it); the slots showing it show them. returnToInventory as in Empty.</summary>
	public void Set(Item other, bool returnToInventory = false)
	{
		if (ReferenceEquals(other, this))
			return;
		if (other == null)
		{
			Empty(returnToInventory);
			return;
		}
		CopyFrom(other);
		RefreshSlots();
	}

	private void CopyFrom(Item other)
	{
		TangibleGUID = other.TangibleGUID;
		name = other.name;
		serialID = other.serialID;
		color = other.color;
		charges = other.charges;
		customData = new CustomData();
		if (other.customData != null)
		{
			foreach (KeyValuePair<string, object> pair in other.customData._data)
				customData._data[pair.Key] = pair.Value;
		}
	}

	/// <summary>Writes its guid, charges, serialID, name and custom data (CustomData.Flush), as an avatar save and a network message carry it.</summary>
	public void Flush(System.IO.BinaryWriter writer)
	{
		writer.Write(TangibleGUID ?? "");
		writer.Write(charges);
		writer.Write(serialID);
		writer.Write(name ?? "");
		customData.Flush(writer);
	}

	/// <summary>A new item of what Flush wrote.</summary>
	public static Item Load(System.IO.BinaryReader reader)
	{
		Item item = new Item { TangibleGUID = reader.ReadString(), charges = reader.ReadInt32(), serialID = reader.ReadUInt64(), name = reader.ReadString() };
		item.customData.Load(reader);
		return item;
	}

	/// <summary>The tangible of its GUID from the game's database, or null.</summary>
	public TangibleData getTangibleData()
	{
		if (string.IsNullOrEmpty(TangibleGUID) || EGame.i == null || EGame.i.getDatabase() == null)
			return null;
		return EGame.i.getDatabase().getTangible<TangibleData>(TangibleGUID);
	}

	/// <summary>True when the two can share a stack: same GUID and serial, and neither carries custom data.</summary>
	public override bool Equals(object obj)
	{
		if (ReferenceEquals(obj, this))
			return true;
		Item other = obj as Item;
		if (other == null)
			return false;
		return TangibleGUID == other.TangibleGUID && serialID == other.serialID && !HasCustomData() && !other.HasCustomData();
	}

	/// <summary>By reference: an item's contents change while it sits in collections.</summary>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	private bool HasCustomData()
	{
		return customData != null && customData._data.Count > 0;
	}

	internal void AddSlot(ItemSlot slot)
	{
		if (slots == null)
			slots = new List<ItemSlot>();
		if (!slots.Contains(slot))
			slots.Add(slot);
	}

	internal void RemoveSlot(ItemSlot slot)
	{
		if (slots != null)
			slots.Remove(slot);
	}

	/// <summary>Tells the slots showing this item to send its icon again.</summary>
	public void RefreshSlots()
	{
		if (slots == null || slots.Count == 0)
			return;
		foreach (ItemSlot slot in slots.ToArray())
			slot.RefreshIcon();
	}

	public override string ToString()
	{
		return isEmpty() ? "(empty)" : TangibleGUID + " x" + charges;
	}
}
