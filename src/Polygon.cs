using System;
using UnityEngine;

/// <summary>
/// A closed random outline around the centre of a rectangle, its points counter-clockwise from
/// the right, so that the first half of them lies above the centre and the second half below.
/// </summary>
public class Polygon
{
	public Vector2[] verts;
	// Outward normal at each point, across the line from its previous to its next neighbour.
	public Vector2[] normals;

	/// <summary>
	/// Each point's distance from the centre is picked between minRadius and maxRadius, as
	/// fractions of the rectangle's half width and half height; smoothPasses then averages each
	/// distance with its neighbours that many times to round off spikes; each point's angle moves
	/// by up to angleJitter percent of the step between two points.
	/// </summary>
	public Polygon(int pointCount, Rect bounds, System.Random random, double minRadius, double maxRadius, int smoothPasses, int angleJitter)
	{
		double[] radius = new double[pointCount];
		for(int i = 0; i < pointCount; i++) {
			radius[i] = minRadius + random.NextDouble() * (maxRadius - minRadius);
		}
		for(int pass = 0; pass < smoothPasses; pass++) {
			double[] smooth = new double[pointCount];
			for(int i = 0; i < pointCount; i++) {
				smooth[i] = (radius[(i + pointCount - 1) % pointCount] + 2 * radius[i] + radius[(i + 1) % pointCount]) / 4;
			}
			radius = smooth;
		}

		verts = new Vector2[pointCount];
		double step = 2 * Math.PI / pointCount;
		Vector2 centre = bounds.center;
		for(int i = 0; i < pointCount; i++) {
			double angle = i * step + (random.NextDouble() * 2 - 1) * step * angleJitter / 100.0;
			verts[i] = centre + new Vector2((float)(Math.Cos(angle) * radius[i] * bounds.width / 2), (float)(Math.Sin(angle) * radius[i] * bounds.height / 2));
		}

		normals = new Vector2[pointCount];
		for(int i = 0; i < pointCount; i++) {
			Vector2 along = verts[(i + 1) % pointCount] - verts[(i + pointCount - 1) % pointCount];
			normals[i] = new Vector2(along.y, -along.x).normalized;
		}
	}

	/// <summary>
	/// Distance from the point to the nearest edge when the point is inside; 0 outside.
	/// </summary>
	public float GetPointDepth(Vector2 point)
	{
		bool inside = false;
		float depth = float.MaxValue;
		for(int i = 0, j = verts.Length - 1; i < verts.Length; j = i++) {
			Vector2 a = verts[i], b = verts[j];
			if((a.y > point.y) != (b.y > point.y) && point.x < a.x + (point.y - a.y) * (b.x - a.x) / (b.y - a.y)) {
				inside = !inside;
			}
			depth = Mathf.Min(depth, Mathz.DistanceFromLine(a, b, point));
		}
		return inside ? depth : 0;
	}

	public void OnGizmoDraw()
	{
		Gizmos.color = Color.white;
		for(int i = 0; i < verts.Length; i++) {
			Gizmos.DrawLine(verts[i], verts[(i + 1) % verts.Length]);
			Gizmos.DrawLine(verts[i], verts[i] + normals[i]);
		}
	}
}
