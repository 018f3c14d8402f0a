/// <summary>
/// The player's inventory: a place for each of SlotInfo's 128 inventory slots, of which the first
/// PlayerAttribute.InventorySize are in use (activeCount).
/// </summary>
public class Inventory : Sack
{
	public Inventory() : base(SlotInfo.inventorySlots.Length)
	{
	}
}
