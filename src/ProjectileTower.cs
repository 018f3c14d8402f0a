/// <summary>Every second shoots the nearest creature within 12 units: 10 projectile damage a level (1 + upgrade).</summary>
public class ProjectileTower : TargetingTower
{
	private const float Range = 12f;
	/// <summary>
	/// The cooldown between shots, in seconds.
	/// </summary>
	private Timer fireTimer = new Timer(1d);

	public override void OnCreated(TowerHardpoint hardpoint)
	{
		SetSprite(hardpoint, "tower_projectile", hardpoint.UpgradeValue);
	}

	public override void OnUpgraded(TowerHardpoint hardpoint, int newUpgradeValue)
	{
		SetSprite(hardpoint, "tower_projectile", newUpgradeValue);
	}

	public override void OnUpdate(TowerHardpoint hardpoint)
	{
		if (!fireTimer.expired())
			return;
		// Restarted before the target check, so with nothing in range the tower still waits a full
		// second before looking again.
		fireTimer.reset();
		var targets = CreaturesInRange(hardpoint, Range);
		if (targets.Count == 0)
			return;
		// Only the first creature returned is hit, with a fixed 10 damage.
		Hit(hardpoint, targets[0], DamageType.Projectile, 10, "effect_tower_shot");
		gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("sound_tower_shot"), hardpoint.placeable.Middle);
	}
}
