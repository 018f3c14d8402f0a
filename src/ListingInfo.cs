/// <summary>A task offered on the billboard: its texts, time left, seed and tooltip.</summary>
public class ListingInfo
{
	public string guid;
	public string name;
	public string desc;
	public double timeRemaining;
	public int seed;
	public ElementLayoutInfo tooltip;
}
