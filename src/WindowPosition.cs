/// <summary>A UI window's position in tenths of a percent; negative when never moved.</summary>
public class WindowPosition
{
	public int x = -10;
	public int y = -10;
}
