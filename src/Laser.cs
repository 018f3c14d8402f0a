using UnityEngine;

/// <summary>A beam drawn by its world's LaserManager between two points while visible.</summary>
public class Laser
{
	public LaserData data;
	public LaserManager manager;
	public Vector2 start, end;
	public bool visible, endHit;

	public Laser(LaserManager manager, LaserData data)
	{
		this.manager = manager;
		this.data = data;
	}

	public void SetPosition(float startX, float startY, float endX, float endY)
	{
		start = new Vector2(startX, startY);
		end = new Vector2(endX, endY);
	}

	public void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	/// <summary>Whether the beam's end shows a hit.</summary>
	public void SetEndHit(bool hit)
	{
		endHit = hit;
	}

	/// <summary>Takes the laser out of its world.</summary>
	public static void Remove(Laser laser)
	{
		if (laser != null && laser.manager != null)
			laser.manager.lasers.Remove(laser);
	}
}
