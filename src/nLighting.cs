using System.Collections.Generic;
using UnityEngine;

/// <summary>The dynamic lights of a world (lighting draws nothing in this build).</summary>
public class nLighting
{
	public List<DynamicPointLight> lights = new List<DynamicPointLight>();

	public DynamicPointLight CreatePointLight(Vector2 position, float radius, float brightness)
	{
		DynamicPointLight light = new DynamicPointLight(this, position, radius, brightness);
		lights.Add(light);
		return light;
	}

	public void RemoveLightSource(DynamicPointLight light)
	{
		lights.Remove(light);
	}
}
