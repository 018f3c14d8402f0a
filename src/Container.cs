using System.Collections.Generic;

/// <summary>
/// Everything a player carries: the inventory, the toolbar, the gear, the crafting hopper, ammo,
/// kits, unclaimed rewards and the billboard, and the chest the player has open.
/// </summary>
public class Container
{
	private readonly PlayerEntity player;
	private readonly HashSet<string> metaStats = new HashSet<string>();

	public Inventory inventory;
	public Toolbar toolbar;
	public Gear gear;
	public Sack craftHopper;
	public Billboard billboard;
	public AmmoCache ammoCache;
	public ActionSet actionSet;
	public Rewards rewards;

	/// <summary>The chest whose window is open, and its sack (both null when none is).</summary>
	public Chest openChest;
	public Sack openChestSack;

	public Container(PlayerEntity player)
	{
		this.player = player;
		inventory = new Inventory();
		int size = player.Stats != null ? (int)player.Stats.attributes[PlayerAttribute.InventorySize] : 32;
		inventory.SetVisibleSlots(size);
		toolbar = new Toolbar(inventory);
		gear = new Gear();
		craftHopper = new Sack(SlotInfo.craftSlots.Length);
		billboard = new Billboard(player);
		ammoCache = new AmmoCache();
		actionSet = new ActionSet(player);
		rewards = new Rewards(player);
	}

	/// <summary>Each frame: the toolbar's own entries follow the inventory.</summary>
	public void Update()
	{
		toolbar.Sync();
	}

	public void SetActiveChest(Chest chest)
	{
		openChest = chest;
		openChestSack = chest != null ? chest.sack : null;
	}

	/// <summary>Forgets the open chest, and closes it (Chest.SendClose) if there was one.</summary>
	public void ClearActiveChest()
	{
		Chest chest = openChest;
		openChest = null;
		openChestSack = null;
		if (chest != null)
			chest.SendClose();
	}

	/// <summary>Moves the rewards waiting to be claimed into the inventory, as far as they fit.</summary>
	public void ClaimAllRewards()
	{
		if (!rewards.ClaimAll() && player.IsLocal)
			BannerTextUIAPI.AddWarningBannerText("Your inventory is full.");
	}

	/// <summary>Keeps a copy of the item until the player claims it.</summary>
	public void AddReward(Item item)
	{
		rewards.Add(item);
	}

	public Inventory getInventory()
	{
		return inventory;
	}

	private readonly PlaceableTool placeableTool = new PlaceableTool();

	/// <summary>The tool in the player's hand: a PlaceableTool while holding a placeable's item, else none.</summary>
	public Tool getActiveTool()
	{
		PlaceableData data = GetHeldItem().getTangibleData() as PlaceableData;
		if (data == null)
			return null;
		placeableTool.owner = player;
		placeableTool.data = data;
		return placeableTool;
	}

	/// <summary>True when the player meets that colony requirement.</summary>
	public bool HasMetaStat(string stat)
	{
		return stat != null && metaStats.Contains(stat);
	}

	public void AddMetaStat(string stat)
	{
		if (stat != null)
			metaStats.Add(stat);
	}

	/// <summary>The selected toolbar item (see Toolbar.GetSelectedItem); never null.</summary>
	public Item GetHeldItem()
	{
		bool inInventory = EGame.i != null && EGame.i.getSettings() != null && EGame.i.getSettings().toolbarInInventory;
		return toolbar.GetSelectedItem(inInventory);
	}
}
