/// <summary>
/// A world's tiles: a foreground and a background layer of TerrainType values, stored as
/// [y, x] ushort arrays (y grows downward). Points outside the world read as Empty and ignore
/// writes. A host sends each change to the players of the world.
/// </summary>
public class EdgeWorld : World
{
	public string name = "";
	public int width;
	public int height;
	public ushort[,] foreground;
	public ushort[,] background;

	/// <summary>Goes up on every tile change, so renderers know when to rebuild.</summary>
	public int tileVersion;

	public EdgeWorld()
	{
	}

	public EdgeWorld(int worldID, int width, int height)
	{
		this.worldID = worldID;
		SetSize(width, height);
	}

	/// <summary>Makes both layers width x height and all Empty.</summary>
	public void SetSize(int width, int height)
	{
		this.width = width < 0 ? 0 : width;
		this.height = height < 0 ? 0 : height;
		foreground = new ushort[this.height, this.width];
		background = new ushort[this.height, this.width];
		tileVersion++;
	}

	public bool InBounds(int x, int y)
	{
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	public TerrainType GetForeground(int x, int y)
	{
		return InBounds(x, y) ? (TerrainType)foreground[y, x] : TerrainType.Empty;
	}

	public TerrainType GetBackground(int x, int y)
	{
		return InBounds(x, y) ? (TerrainType)background[y, x] : TerrainType.Empty;
	}

	public void SetForeground(int x, int y, TerrainType t)
	{
		if (!InBounds(x, y) || foreground[y, x] == (ushort)t)
			return;
		foreground[y, x] = (ushort)t;
		tileVersion++;
		if (gc.net != null)
			gc.net.SendTile(worldID, x, y, true, (ushort)t);
	}

	public void SetBackground(int x, int y, TerrainType t)
	{
		if (!InBounds(x, y) || background[y, x] == (ushort)t)
			return;
		background[y, x] = (ushort)t;
		tileVersion++;
		if (gc.net != null)
			gc.net.SendTile(worldID, x, y, false, (ushort)t);
	}

	/// <summary>One int for a tile position: x in the high 16 bits, y in the low 16 bits.</summary>
	public static int GetPointHash(ushort x, ushort y)
	{
		return (x << 16) | y;
	}
}
