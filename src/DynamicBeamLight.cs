using UnityEngine;

/// <summary>A light along a beam, from Position to end (nLighting.CreateBeamLight).</summary>
public class DynamicBeamLight : DynamicLight
{
	public Vector2 end;
}
