using UnityEngine;

/// <summary>
/// A rift open in a world around a tile (Point): its behaviour runs it each frame; it has a phase,
/// the time it has left (at 0 it goes, beaten when winOnTimeOut) and an area of Range units, whose
/// tiles are locked while lockTiles is set.
/// </summary>
public class Rift
{
	public RiftData riftData;
	public EdgeDynamicWorld world;
	public Point Point;
	public RiftBehaviour Script;
	public float Range;
	public int Phase = 1;
	/// <summary>Whether its area's circle is shown (art is not drawn in this build).</summary>
	public bool ShowCircle = true;
	public bool lockTiles = true, winOnTimeOut;
	private double endTime;
	private bool removed;

	/// <summary>Opens a rift of that data at tile x, y of the world (its behaviour's OnCreate); null without a behaviour.</summary>
	public static Rift Open(EdgeDynamicWorld world, RiftData data, int x, int y)
	{
		RiftBehaviour script = Factory.Create<RiftBehaviour>("Rifts", data.behaviour);
		if (script == null)
			return null;
		Rift rift = new Rift { riftData = data, world = world, Point = new Point(x, y), Script = script, Range = data.range };
		script.rift = rift;
		rift.SetTimeLeft(data.maxLifetime);
		world.rifts.Add(rift);
		script.OnCreate();
		return rift;
	}

	private static double Now
	{
		get { return gc.system != null ? gc.system.Time : 0.0; }
	}

	/// <summary>The time left as minutes and seconds ("1:05").</summary>
	public string Time
	{
		get
		{
			int seconds = Mathf.CeilToInt((float)System.Math.Max(0.0, endTime - Now));
			return seconds / 60 + ":" + (seconds % 60).ToString("00");
		}
	}

	public void SetPhase(int phase)
	{
		Phase = phase;
	}

	public void SetTimeLeft(float seconds)
	{
		endTime = Now + seconds;
	}

	public bool LocksTile(int x, int y)
	{
		return lockTiles && !removed && new Vector2(x - Point.x, y - Point.y).magnitude <= Range;
	}

	/// <summary>Each frame of its world: its behaviour, then it goes when its time is up.</summary>
	public void Update()
	{
		if (removed)
			return;
		Script.OnUpdate();
		if (!removed && Now >= endTime)
			Remove(winOnTimeOut);
	}

	/// <summary>Closes it (once; beaten: it was won): at the start of the next frame it leaves its world and its behaviour hears of it (OnRemove).</summary>
	public void Remove(bool beaten)
	{
		if (removed)
			return;
		removed = true;
		Debug.Log("Rift " + riftData.guid + (beaten ? " beaten" : " closed"));
		ThreadEvents.Main(() => {
			world.rifts.Remove(this);
			Script.OnRemove();
		});
	}

	/// <summary>A creature of that GUID at a free spot minRange to maxRange units from x, y in a random direction (ten tries); null when none is found.</summary>
	public Creature SafeSpawn(string guid, int minRange, int maxRange, float x, float y)
	{
		CreatureData data = EGame.i.getDatabase().getTangible<CreatureData>(guid);
		for (int i = 0; data != null && i < 10; i++)
		{
			Vector2 pos = new Vector2(x, y) + BaseCreature.rand.Direction() * BaseCreature.rand.Range(minRange, maxRange);
			if (world.GetValidSpawn(ref pos, data.size))
				return EGame.i.getCreatureFactory().Create(data, world, pos.x, pos.y, false);
		}
		return null;
	}
}
