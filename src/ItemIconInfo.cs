/// <summary>
/// What an item slot shows on the UI page: the item's icon image and its stack count.
/// TangibleData.GetItemIconInfo fills it.
/// </summary>
public class ItemIconInfo
{
	public string guid;
	public string icon;
	public int charges;
}
