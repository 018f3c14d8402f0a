/// <summary>Every 3 seconds blasts every creature within 6 units: 15 explosive damage a level (1 + upgrade).</summary>
public class AOETower : TargetingTower
{
	private const float Range = 6f;
	private Timer blastTimer = new Timer(3d);

	public override void OnCreated(TowerHardpoint hardpoint)
	{
		SetSprite(hardpoint, "tower_aoe", hardpoint.UpgradeValue);
	}

	public override void OnUpgraded(TowerHardpoint hardpoint, int newUpgradeValue)
	{
		SetSprite(hardpoint, "tower_aoe", newUpgradeValue);
	}

	public override void OnUpdate(TowerHardpoint hardpoint)
	{
		if (!blastTimer.expired())
			return;
		// Reset comes before the range check, so a round with no creature in range still waits out
		// the next 3 seconds.
		blastTimer.reset();
		var targets = CreaturesInRange(hardpoint, Range);
		if (targets.Count == 0)
			return;
		// One blast animation for the whole round: five frames of 0.08 s, not looping, added last
		// in the placeable's effects.
		hardpoint.placeable.effects.addEffect(EffectDepth.Last, new AnimationEffect(0f, 0f, "effect_tower_blast", 192, 192, 0.08f, new int[] { 0, 1, 2, 3, 4 }, false));
		foreach (Creature creature in targets)
			Hit(hardpoint, creature, DamageType.Explosive, 15, "effect_tower_blast_hit");
		// The sound plays once a blast, not once per creature hit.
		gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("sound_tower_blast"), hardpoint.placeable.Middle);
	}
}
