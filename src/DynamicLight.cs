using UnityEngine;

/// <summary>A light of a world, made by its nLighting (point or beam); Remove puts it out.</summary>
public class DynamicLight
{
	public nLighting lighting;
	public Vector2 Position;
	public float radius;
	public float brightness;
	public Color color = Color.white;

	public void Remove()
	{
		if (lighting != null)
			lighting.RemoveLightSource(this);
	}
}
