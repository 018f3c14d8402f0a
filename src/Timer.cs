/// <summary>
/// Counts seconds on the game clock (gc.system.Time) from its last reset.
/// </summary>
public class Timer
{
	double length;
	double start;
	double pausedAt = -1;

	public static double time
	{
		get { return gc.system != null ? gc.system.Time : 0; }
	}

	public Timer(double seconds)
	{
		set(seconds);
	}

	public void set(double seconds)
	{
		length = seconds;
		reset();
	}

	public void reset()
	{
		start = time;
		pausedAt = -1;
	}

	/// <summary>Seconds since the last reset; a paused timer stands still.</summary>
	public double delta()
	{
		return (pausedAt >= 0 ? pausedAt : time) - start;
	}

	public bool expired()
	{
		return delta() >= length;
	}

	public float ratio()
	{
		return length <= 0 ? 1f : (float)System.Math.Min(1.0, delta() / length);
	}

	public void forceDone()
	{
		start = time - length;
		pausedAt = -1;
	}

	public void pause()
	{
		pausedAt = time;
	}

	/// <summary>Paused and not reset since.</summary>
	public bool paused
	{
		get { return pausedAt >= 0; }
	}
}
