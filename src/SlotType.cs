/// <summary>The group an item slot belongs to (SlotInfo.GetSlotType); slots in no group are Special.</summary>
public enum SlotType
{
	Inventory,
	Gear,
	Toolbar,
	Crafting,
	Chest,
	SingleItem,
	Factory,
	Special
}
