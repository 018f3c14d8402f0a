using System.Collections.Generic;
using UnityEngine;

/// <summary>The dynamic lights of a world (lighting draws nothing in this build).</summary>
public class nLighting
{
	public List<DynamicLight> lights = new List<DynamicLight>();

	public DynamicPointLight CreatePointLight(Vector2 position, float radius, float brightness)
	{
		DynamicPointLight light = new DynamicPointLight(this, position, radius, brightness);
		lights.Add(light);
		return light;
	}

	/// <summary>A light along the beam from start to end.</summary>
	public DynamicBeamLight CreateBeamLight(Vector2 start, Vector2 end, float radius, float brightness)
	{
		DynamicBeamLight light = new DynamicBeamLight { lighting = this, Position = start, end = end, radius = radius, brightness = brightness };
		lights.Add(light);
		return light;
	}

	public void RemoveLightSource(DynamicLight light)
	{
		lights.Remove(light);
	}
}
