using System;
using UnityEngine;

/// <summary>Tests moves and rays against a world's solid foreground tiles.</summary>
public class CollisionMap
{
	private readonly World world;

	public CollisionMap(World world)
	{
		this.world = world;
	}

	private bool Solid(float x, float y)
	{
		EdgeWorld w = world as EdgeWorld;
		return w != null && TileRules.IsSolid(w.GetForeground((int)Math.Floor(x), (int)Math.Floor(y)));
	}

	private bool BoxSolid(float x, float y, float w, float h)
	{
		return Solid(x, y) || Solid(x + w, y) || Solid(x, y + h) || Solid(x + w, y + h);
	}

	/// <summary>
	/// Moves a w x h box from x, y (its top-left) by dx, dy, first along x and then along y; an
	/// axis that would end in a solid tile is not moved and is marked in collision.
	/// </summary>
	public TraceResult trace(float x, float y, float dx, float dy, float w, float h, bool tiles, CollisionType against, bool placeables)
	{
		TraceResult t = new TraceResult();
		if (BoxSolid(x + dx, y, w, h))
			t.collision.x = true;
		else
			x += dx;
		if (BoxSolid(x, y + dy, w, h))
			t.collision.y = true;
		else
			y += dy;
		t.pos = new Vector2(x, y);
		t.tile = new Point((int)Math.Floor(x), (int)Math.Floor(y));
		return t;
	}

	/// <summary>
	/// Walks the tiles the ray from x, y along dx, dy crosses, from its start; true at the first one
	/// test stops, with distance the length along the ray to it. Otherwise distance is the ray's length.
	/// </summary>
	public bool raycastTest(float x, float y, float dx, float dy, bool foreground, CollisionTest test, out float distance, out Point tile)
	{
		float length = (float)Math.Sqrt(dx * dx + dy * dy);
		int steps = Math.Max(1, (int)Math.Ceiling(length * 8)), lastX = int.MinValue, lastY = int.MinValue;
		for (int i = 0; i <= steps; i++)
		{
			int tx = (int)Math.Floor(x + dx * i / steps), ty = (int)Math.Floor(y + dy * i / steps);
			if ((tx != lastX || ty != lastY) && test(foreground, tx, ty))
			{
				distance = length * i / steps;
				tile = new Point(tx, ty);
				return true;
			}
			lastX = tx;
			lastY = ty;
		}
		distance = length;
		tile = new Point();
		return false;
	}

	/// <summary>True when a solid tile lies on the ray from x, y along dx, dy; fraction is how far along it, tile which one.</summary>
	public bool raycastCollision(float x, float y, float dx, float dy, out float fraction, out Point tile, CollisionType against)
	{
		float length = (float)Math.Sqrt(dx * dx + dy * dy);
		int steps = Math.Max(1, (int)Math.Ceiling(length * 4));
		for (int i = 0; i <= steps; i++)
		{
			float px = x + dx * i / steps, py = y + dy * i / steps;
			if (Solid(px, py))
			{
				fraction = (float)i / steps;
				tile = new Point((int)Math.Floor(px), (int)Math.Floor(py));
				return true;
			}
		}
		fraction = 1f;
		tile = new Point();
		return false;
	}
}
