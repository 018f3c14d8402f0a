/// <summary>
/// One research category's progress bar for the UI page. A struct: callers hand out
/// default(KnowledgeInfo) when there is nothing to show.
/// </summary>
public struct KnowledgeInfo
{
	public string category;
	public int currentXP;
	public int nextXP;
	public int lastXP;
	public int rank;
	public KnowledgeMarkerInfo[] markers;
	public ElementLayoutInfo tooltip;
}
