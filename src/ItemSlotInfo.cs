/// <summary>An item as the UI page shows it in a slot: its icon and its tooltip.</summary>
public class ItemSlotInfo
{
	public ItemIconInfo icon;
	public ElementLayoutInfo tooltip;
}
