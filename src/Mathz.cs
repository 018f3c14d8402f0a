using UnityEngine;

/// <summary>
/// 2D distance helpers.
/// </summary>
public class Mathz
{
	/// <summary>
	/// Measures to the segment from origin to origin+direction, not to an infinite ray, so points
	/// past the far end measure to that endpoint.
	/// </summary>
	public static float DistanceFromRay(Vector2 origin, Vector2 direction, Vector2 point)
	{
		return (DistanceFromLine(origin, origin + direction, point));
	}
	public static float DistanceFromLine(Vector2 v, Vector2 w, Vector2 p)
	{
		// Return minimum distance between line segment vw and point p
		float l2 = (v - w).sqrMagnitude;  // i.e. |w-v|^2 -  avoid a sqrt
		// Exact comparison; only a truly zero-length segment takes this path.
		if(l2 == 0) return (p - v).magnitude;   // v == w case
		// Consider the line extending the segment, parameterized as v + t (w - v).
		// We find projection of point p onto the line. 
		// It falls where t = [(p-v) . (w-v)] / |w-v|^2
		float t = Vector2.Dot(p - v, w - v) / l2;
		if(t < 0) return (p - v).magnitude;       // Beyond the 'v' end of the segment
		else if(t > 1) return (p - w).magnitude;  // Beyond the 'w' end of the segment
		Vector2 projection = v + t * (w - v);  // Projection falls on the segment
		return (p - projection).magnitude;
	}
}
