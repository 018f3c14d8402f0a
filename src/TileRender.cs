/// <summary>
/// One drawn tile of a renderer's stack: its tile position and atlas cell.
/// </summary>
public class TileRender
{
	public int x;
	public int y;
	public int stack;
	public int tile;

	public TileRender()
	{
	}

	public TileRender(int x, int y, int stack, int tile)
	{
		this.x = x;
		this.y = y;
		this.stack = stack;
		this.tile = tile;
	}
}
