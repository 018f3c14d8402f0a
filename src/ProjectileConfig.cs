using UnityEngine;

/// <summary>One shot of BaseCreature.FireProjectile: from position along muzzleForward at fireSpeed for maxLifeTime seconds, with a light.</summary>
public class ProjectileConfig
{
	public Vector2 position, muzzleForward;
	public float fireSpeed = 10f, maxLifeTime = 5f, brightness, lightRadius;
}
