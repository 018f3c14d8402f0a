using UnityEngine;

/// <summary>A light at a point of a world, made by its nLighting; Remove puts it out.</summary>
public class DynamicPointLight : DynamicLight
{
	public DynamicPointLight(nLighting lighting, Vector2 position, float radius, float brightness)
	{
		this.lighting = lighting;
		Position = position;
		this.radius = radius;
		this.brightness = brightness;
	}
}
