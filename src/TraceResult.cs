using UnityEngine;

/// <summary>What a move through the tiles met: the blocked axes, the tile hit and where it ended.</summary>
public class TraceResult
{
	public struct Axes
	{
		public bool x, y;
	}

	public Axes collision;
	public Point tile;
	public Vector2 pos;
	/// <summary>The tile hit holds a placeable.</summary>
	public bool placeableHit;
}
