/*
 * Runs a tower that works on a 2-second timer. On each expiry it puts back the saved speeds of the
 * creatures it found last time, rescans its surroundings, and halves or quarters the maximum
 * velocity of each creature in range. A creature's saved speed in oldMaxVel doubles as its slowed
 * marker. The 64-entry nearCreatures buffer carries one scan's entities to the next expiry so they
 * can be restored. OnCreated and OnUpgraded only choose the sprite sheet from the hardpoint's
 * style and upgrade state.
 */
using f = CleverLocalize.Lookup;

public class SlowTower : TowerScript {
	private const float TargetingRange = 10f;
	private const float SlowRange = 10f;
	/// <summary>
	/// Between expiries OnUpdate returns at once, so the restore, scan and slow steps all happen
	/// once per 2-second period.
	/// </summary>
	private Timer applyEffectTimer = new Timer(2d);
	/// <summary>
	/// The buffer is reused between scans; every loop treats the first null entry as the end of the
	/// list, so a full buffer is walked through all 64 entries.
	/// </summary>
	private Entity[] nearCreatures = new Entity[64];

	public SlowTower() {
	}
	/// <summary>
	/// Style 1 and every other style each have a base sheet and an upgraded sheet, and any non-zero
	/// UpgradeValue picks the upgraded one. Each sheet plays frames 0 to 5 at 0.11 seconds each,
	/// about 0.66 seconds per cycle.
	/// </summary>
	public override void OnCreated(TowerHardpoint hardpoint) {
		int style = hardpoint.style;
		if(style == 1) {
			if(hardpoint.UpgradeValue == 0) {
				sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827713), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
			}
			else {
				sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827673), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
			}
		}
		else {
			if(hardpoint.UpgradeValue == 0) {
				sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827353), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
			}
			else {
				sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827300), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
			}
		}
	}
	/// <summary>
	/// Ignores newUpgradeValue and switches to the upgraded sheet for the hardpoint's style.
	/// </summary>
	public override void OnUpgraded(TowerHardpoint hardpoint, int newUpgradeValue) {
		int style = hardpoint.style;
		if(style == 1) {
			sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827673), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
		}
		else {
			sprite = new Animation(new AnimationSheet(f.S.A.jw(-1342827300), 64, 64, f.S.A.jw(-1342748688)), 0.11f, new int[] { 0, 1, 2, 3, 4, 5 }, false);
		}
	}
	/// <summary>
	/// Every 2 seconds, before the rescan, the speeds saved in oldMaxVel are put back and oldMaxVel
	/// is cleared to zero, which marks the creature as no longer slowed; so a slow lasts until the
	/// next scan.
	/// </summary>
	public override void OnUpdate(TowerHardpoint hardpoint) {
		if(!applyEffectTimer.expired()) {
			return;
		}
		for(int i = 0; i < this.nearCreatures.Length; ++i) {
			if(this.nearCreatures[i] == null) {
				break;
			}
			if(this.nearCreatures[i].entityTypeID != EntityType.Creature) {
				continue;
			}
			if(this.nearCreatures[i].oldMaxVel != UnityEngine.Vector2.zero) {
				this.nearCreatures[i].maxVel = this.nearCreatures[i].oldMaxVel;
				this.nearCreatures[i].oldMaxVel = UnityEngine.Vector2.zero;
			}
		}
		// The restore pass above walked the entries of the previous scan.
		if(applyEffectTimer.expired()) {
			// Overwrites the shared buffer with what lies within TargetingRange, replacing the
			// entries the restore pass just used.
			hardpoint.placeable.world.getEntitiesInRange(hardpoint.placeable.GetPosition(), SlowTower.TargetingRange, null, ref this.nearCreatures);
			bool anyCreatures = false;
			for(int i = 0; i < this.nearCreatures.Length; ++i) {
				if(this.nearCreatures[i] == null) {
					break;
				}
				if(this.nearCreatures[i].entityTypeID != EntityType.Creature) {
					continue;
				}
				anyCreatures = true;
				break;
			}
			// The tower pulse is added only when a creature is in range. The timer reset and the
			// sound below still run after every scan, even an empty one.
			if(anyCreatures) {
				AnimationEffect effect = new AnimationEffect(0.0f, 0.0f, f.S.A.jw(-1342827507), 256, 96, 0.11f, new int[] { 0, 1, 2, 3 }, false);
				hardpoint.placeable.effects.addEffect(EffectDepth.Last, effect);
				for(int i = 0; i < this.nearCreatures.Length; ++i) {
					if(this.nearCreatures[i] == null) {
						break;
					}
					if(this.nearCreatures[i].entityTypeID != EntityType.Creature) {
						continue;
					}
					// Relies on every entity typed as Creature being a Creature instance.
					Creature creature = this.nearCreatures[i] as Creature;
					// A non-zero oldMaxVel means the creature is already slowed, by this tower or
					// another, so its speed is neither saved again nor cut further; slows do not
					// stack, though the creature still gets the effect below.
					if(creature.oldMaxVel == UnityEngine.Vector2.zero) {
						creature.oldMaxVel = creature.maxVel;
						// An upgraded tower (1 or 2) cuts max velocity to a quarter; a plain one
						// halves it. For example, a max velocity of (8, 20) becomes (2, 5) or
						// (4, 10).
						if(hardpoint.UpgradeValue >= 1) {
							creature.maxVel *= 0.25f;
						}
						else {
							creature.maxVel *= 0.5f;
						}
					}
					AnimationEffect creatureEffect = new AnimationEffect(1.0f, 1.0f, f.S.A.jw(-1342827468), 160, 160, 0.11f, new int[] { 0, 1, 2, 3 }, false);
					creature.effects.addEffect(EffectDepth.Last, creatureEffect);
				}
			}
			applyEffectTimer.reset();
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(f.S.A.jw(-1342827423)), hardpoint.placeable.Middle);
		}
	}
}
