using UnityEngine;

/// <summary>
/// What a Navigator steers by: with a pursuitNav it follows that navigator's entity at
/// pursuitOffset with pursuitPower; otherwise it wanders, seeking a target that jitters by
/// wanderJitter and is picked anew within wanderRadius of home once within wanderDistance of it.
/// </summary>
public class SteeringConfiguration
{
	public Navigator pursuitNav;
	public Vector2 pursuitOffset;
	public float pursuitPower = 1f;
	public int wanderRadius = 10;
	public int wanderDistance = 1;
	public float wanderJitter = 0.25f;
	public float wanderPower = 1f;
}
