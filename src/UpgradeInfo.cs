/// <summary>
/// A player upgrade for the UI page: its level, the top level, and a tooltip for each level. A
/// struct: callers hand out default(UpgradeInfo) when there is nothing to show.
/// </summary>
public struct UpgradeInfo
{
	public string upgrade;
	public int current;
	public int max;
	public ElementLayoutInfo[] tooltips;
}
