/*
 * Every quarter second this takes the first creature CreaturesInRange returns within 8 units and
 * hits it with 3 energy damage through Hit. OnDraw then draws a beam from the hardpoint's middle
 * to that creature while it is not killed. The target field links the two: OnUpdate refreshes it
 * each tick, and OnDraw reads it.
 */
using UnityEngine;

/// <summary>
/// Keeps a beam on the nearest creature within 8 units: 3 energy damage a level (1 + upgrade)
/// every quarter second.
/// </summary>
public class BeamTower : TargetingTower
{
	private const float Range = 8f;
	private Timer tickTimer = new Timer(0.25d);
	private Creature target;
	private System.Random random = new System.Random();

	public override void OnCreated(TowerHardpoint hardpoint)
	{
		SetSprite(hardpoint, "tower_beam", hardpoint.UpgradeValue);
	}

	public override void OnUpgraded(TowerHardpoint hardpoint, int newUpgradeValue)
	{
		SetSprite(hardpoint, "tower_beam", newUpgradeValue);
	}

	public override void OnUpdate(TowerHardpoint hardpoint)
	{
		if (!tickTimer.expired())
			return;
		tickTimer.reset();
		var targets = CreaturesInRange(hardpoint, Range);
		// An empty range clears target, so OnDraw stops drawing the beam.
		target = targets.Count > 0 ? targets[0] : null;
		if (target != null)
			Hit(hardpoint, target, DamageType.Energy, 3, "effect_tower_beam_hit");
	}

	public override void OnDraw(TowerHardpoint hardpoint)
	{
		if (target != null && !target._killed)
			LaserRenderer.DrawHit(0.2f, hardpoint.placeable.Middle.x, hardpoint.placeable.Middle.y, target.pos.x, target.pos.y, true, random);
	}
}
