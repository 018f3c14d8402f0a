using System.Collections.Generic;

/// <summary>
/// A slot of the UI page that shows an item: one for each GameSlot, whose name is its id. Bind
/// creates them and binds the calls through which the page moves items; the game points a slot at
/// an Item (SetItem) and the slot sends the page that item's icon whenever it changes.
/// </summary>
public class ItemSlot
{
	private static readonly Dictionary<GameSlot, List<ItemSlot>> slotsByGameSlot = new Dictionary<GameSlot, List<ItemSlot>>();
	private static readonly Dictionary<string, ItemSlot> slotsByID = new Dictionary<string, ItemSlot>();

	public readonly string id;
	public GameSlot GameSlot;
	public SlotType SlotType;
	/// <summary>The sack the shown item belongs to (null for the trash and loose items).</summary>
	public Sack sack;
	/// <summary>Shown faded: a toolbar entry whose item has run out.</summary>
	public bool halfAlpha;
	/// <summary>An extra check of drops onto this slot (null: none).</summary>
	public ValidTransfer validTransfer;

	private Item item = new Item();
	private string sentGUID = string.Empty;
	private int sentCharges;

	public ItemSlot(GameSlot gameSlot)
	{
		GameSlot = gameSlot;
		SlotType = SlotInfo.GetSlotType(gameSlot);
		id = gameSlot.ToString();
		item.AddSlot(this);
	}

	/// <summary>The item shown; never null.</summary>
	public Item Item
	{
		get { return item; }
	}

	/// <summary>
	/// Creates the slots (one for each GameSlot) unless they exist, and binds the page's calls:
	/// "ItemSlot.Drop" (sourceSlotID, targetSlotID) drags an item onto another slot (ItemDropRules.OnDrop),
	/// "ItemSlot.Equip" (slotID) quick-equips the slot's item (ItemDropRules.OnEquipItem).
	/// </summary>
	public static void Bind()
	{
		if (slotsByID.Count == 0)
		{
			foreach (GameSlot gameSlot in System.Enum.GetValues(typeof(GameSlot)))
				Register(new ItemSlot(gameSlot));
		}
		UIManager.RegisterEvent("ItemSlot.Drop", new System.Action<string, string>(OnDropCall));
		UIManager.RegisterEvent("ItemSlot.Equip", new System.Action<string>(OnEquipCall));
	}

	private static void Register(ItemSlot slot)
	{
		List<ItemSlot> list;
		if (!slotsByGameSlot.TryGetValue(slot.GameSlot, out list))
		{
			list = new List<ItemSlot>();
			slotsByGameSlot[slot.GameSlot] = list;
		}
		list.Add(slot);
		slotsByID[slot.id] = slot;
	}

	/// <summary>The slot with that id (a GameSlot name), or null.</summary>
	public static ItemSlot GetSlot(string id)
	{
		ItemSlot slot;
		return id != null && slotsByID.TryGetValue(id, out slot) ? slot : null;
	}

	/// <summary>The slots of that GameSlot, or null before Bind.</summary>
	public static List<ItemSlot> GetSlots(GameSlot gameSlot)
	{
		List<ItemSlot> list;
		return slotsByGameSlot.TryGetValue(gameSlot, out list) ? list : null;
	}

	/// <summary>Points every slot of that GameSlot at the item (a machine's own slots).</summary>
	public static void SetSlotsItem(GameSlot gameSlot, Item item)
	{
		List<ItemSlot> list = GetSlots(gameSlot);
		if (list != null)
			foreach (ItemSlot slot in list)
				slot.SetItem(item);
	}

	/// <summary>Sets the drop check of every slot of that GameSlot.</summary>
	public static void SetSlotsValidateTransfer(GameSlot gameSlot, ValidTransfer validTransfer)
	{
		List<ItemSlot> list = GetSlots(gameSlot);
		if (list != null)
			foreach (ItemSlot slot in list)
				slot.validTransfer = validTransfer;
	}

	/// <summary>Forgets every slot (the page reloads; Bind makes them again).</summary>
	public static void UnregisterAllSlots()
	{
		foreach (ItemSlot slot in slotsByID.Values)
			slot.item.RemoveSlot(slot);
		slotsByID.Clear();
		slotsByGameSlot.Clear();
	}

	/// <summary>Shows that item (null: an empty one); the page is told when what it shows changes.</summary>
	public void SetItem(Item newItem)
	{
		if (newItem == null)
			newItem = new Item();
		if (!ReferenceEquals(item, newItem))
		{
			item.RemoveSlot(this);
			item = newItem;
			item.AddSlot(this);
		}
		if ((item.TangibleGUID ?? string.Empty) != sentGUID || ShownCharges != sentCharges)
			RefreshIcon();
	}

	int ShownCharges
	{
		get { return item.isEmpty() ? 0 : item.Charges; }
	}

	/// <summary>Sends the page the item's icon: "ItemSlot.Update" (id, guid, charges).</summary>
	public void RefreshIcon()
	{
		sentGUID = item.TangibleGUID ?? string.Empty;
		sentCharges = ShownCharges;
		if (UIManager.v != null)
			UIManager.v.TriggerEvent("ItemSlot.Update", id, sentGUID, sentCharges);
	}

	public static void PlayDropSound(Item item)
	{
		if (gc.system == null || EGame.i == null || EGame.i.getDatabase() == null)
			return;
		string sound = "sound_itemdrop";
		TangibleData data = item != null ? item.getTangibleData() : null;
		if (data != null && data.GetCustomString("dropSound") != string.Empty)
			sound = data.GetCustomString("dropSound");
		gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(sound), false);
	}

	/// <summary>The page dragged the item of one slot onto another (a client's host makes a move of the chest's window too).</summary>
	private static void OnDropCall(string sourceID, string targetID)
	{
		ItemSlot source = GetSlot(sourceID);
		ItemSlot target = GetSlot(targetID);
		if (source == null || target == null)
			return;
		if (source.item.isEmpty())
		{
			source.RefreshIcon();
			return;
		}
		if (target.validTransfer != null && !target.validTransfer(source, target))
		{
			source.RefreshIcon();
			return;
		}
		if ((source.SlotType == SlotType.Chest || target.SlotType == SlotType.Chest) && EGame.i.getLocalPlayer() != null)
			EGame.i.getLocalPlayer().Network.ChestDrop(source, target);
		ItemDropRules.OnDrop(source, target);
	}

	/// <summary>The page asked to quick-equip the item of a slot (a client's host empties the chest's slot it took from).</summary>
	private static void OnEquipCall(string slotID)
	{
		ItemSlot slot = GetSlot(slotID);
		if (slot == null || slot.item.isEmpty())
			return;
		ItemDropRules.OnEquipItem(slot.SlotType, slot.item);
		if (slot.SlotType == SlotType.Chest && slot.item.isEmpty())
			EGame.i.getLocalPlayer().Network.ChestTake(SlotInfo.GetGameSlotIndex(slot.GameSlot, SlotInfo.chestSlots));
	}

	public override string ToString()
	{
		return id + ": " + item;
	}
}
