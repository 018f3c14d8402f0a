using System.Collections.Generic;

/// <summary>The lasers of a world (EdgeDynamicWorld.laserManager), drawn in its draw pass.</summary>
public class LaserManager
{
	public List<Laser> lasers = new List<Laser>();
	private readonly System.Random rand = new System.Random();

	/// <summary>A new hidden laser of that look (null data: the default width).</summary>
	public Laser AddLaser(LaserData data)
	{
		Laser laser = new Laser(this, data);
		lasers.Add(laser);
		return laser;
	}

	public void draw()
	{
		foreach (Laser l in lasers)
			if (l.visible)
				LaserRenderer.DrawHit(l.data != null ? l.data.width : 0.2f, l.start.x, l.start.y, l.end.x, l.end.y, l.endHit, rand);
	}
}
