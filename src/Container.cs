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
	public SchematicList schematicList;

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
		schematicList = new SchematicList(player);
	}

	/// <summary>The holopet following the player: the one HolopetFactory spawned for the gear's pet slot.</summary>
	public Holopet pet;
	private static readonly HolopetFactory holopetFactory = new HolopetFactory();
	private Tool activeTool;

	/// <summary>
	/// Each frame: the toolbar's own entries follow the inventory, the billboard's listings count
	/// down, the tool in hand runs (OnUpdate)
	/// unless the player rides a vehicle, and the pet follows the pet slot: a HolopetData item there
	/// spawns its pet, another item or none sends it away.
	/// </summary>
	public void Update()
	{
		toolbar.Sync();
		billboard.Update(gc.system.tick);
		Tool tool = getActiveTool();
		if (tool != null && player.mounted == null)
			tool.OnUpdate();
		HolopetData petData = gear[(int)GearSlot.Pet].getTangibleData() as HolopetData;
		if (pet != null && (pet.holopetData != petData || pet._killed || pet.currentWorld != player.currentWorld))
		{
			pet.kill();
			pet = null;
		}
		if (pet == null && petData != null && player.currentWorld != null)
			pet = holopetFactory.Create(petData, player, player.currentWorld, player.pos.x, player.pos.y);
	}

	/// <summary>Leaving the world: the tool in hand lets go of what it made (OnExit) and the pet goes.</summary>
	public void Exit()
	{
		if (activeTool != null)
			activeTool.OnExit();
		activeTool = null;
		if (pet != null)
			pet.kill();
		pet = null;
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

	/// <summary>
	/// The tool in the player's hand: while holding a tool's item, the Tool its ToolData's behaviour
	/// names (Factory "Tools"), taken in hand (OnEquip) when the item is, put away (OnUnequip) when
	/// it no longer is; a PlaceableTool while holding a placeable's item; else none.
	/// </summary>
	public Tool getActiveTool()
	{
		TangibleData held = GetHeldItem().getTangibleData();
		if (activeTool != null && activeTool.data != held)
		{
			Tool old = activeTool;
			activeTool = null;
			old.OnUnequip();
		}
		ToolData toolData = held as ToolData;
		if (activeTool == null && toolData != null && (activeTool = Factory.Create<Tool>("Tools", toolData.behaviour)) != null)
		{
			activeTool.owner = player;
			activeTool.data = toolData;
			activeTool.OnEquip();
		}
		if (activeTool != null)
			return activeTool;
		PlaceableData data = held as PlaceableData;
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

	/// <summary>A client's player on the host: the item its client holds (PlayerState); null otherwise.</summary>
	public Item heldByClient;

	/// <summary>The selected toolbar item (see Toolbar.GetSelectedItem), or heldByClient; never null.</summary>
	public Item GetHeldItem()
	{
		if (heldByClient != null)
			return heldByClient;
		bool inInventory = EGame.i != null && EGame.i.getSettings() != null && EGame.i.getSettings().toolbarInInventory;
		return toolbar.GetSelectedItem(inInventory);
	}
}
