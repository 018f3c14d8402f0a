using UnityEngine;

/// <summary>Random helpers on System.Random.</summary>
public static class RandomExtensions
{
	/// <summary>Uniform in [min, max).</summary>
	public static float Range(this System.Random rand, float min, float max)
	{
		return min + (float)rand.NextDouble() * (max - min);
	}

	/// <summary>A unit vector in a uniform random direction.</summary>
	public static Vector2 Direction(this System.Random rand)
	{
		double a = rand.NextDouble() * 2 * System.Math.PI;
		return new Vector2((float)System.Math.Cos(a), (float)System.Math.Sin(a));
	}
}
