/*
 * Builds a boss creature that unpowers a tagged gateway while alive, draws itself from layered
 * eye, leg and charge-orb effects, and drifts in a timed left-right bob. On the server, its states
 * in MasterBrainStates fire psi projectiles and spawn orb creatures through FirePsi and
 * CreateCreature. phaseStorage and psiCharge are sent to clients, so client updates show the
 * charge orbs too. When health reaches zero, onKill writes a room flag, and later inits then
 * remove the boss at once and repower the gateway.
 */
using UnityEngine;

[FactoryAttribute("Creatures", "MasterBrain")]
public class MasterBrain : BaseCreature
{
	public Timer PhaseInTime = new Timer(8f);
	/// <summary>
	/// Starts at 100. BaseCreature_Update calls WarpIn when it drops below 1, and
	/// MasterBrainEntrance waits for it to be 1 or more.
	/// </summary>
	public float phaseStorage = 100f;
	public Timer tHypnoWildFirePrep = new Timer(5f);
	public Timer tHypnoWildFire = new Timer(15);
	public Timer tDirectionChangeLeft = new Timer(7);
	public Timer tDirectionChangeRight = new Timer(7);
	public int eggNumber = 1;
	public Timer tWildFire = new Timer(0.15);
	/// <summary>
	/// Cap on nearby orb creatures that CreateCreature checks before spawning another.
	/// </summary>
	public int maxCreatures = 4;
	public int currentCreatures;
	public string orbProjectile = F.Dx("enemies/TwinHypnoOrb");
	private AnimationEffect AnimationPsiChargeOne;
	private AnimationEffect AnimationPsiChargeTwo;
	private AnimationEffect AnimationPsiChargeThree;


	public AnimationEffect Eye1, Eye2, Eye3;
	public AnimationEffect lLeg1, lLeg2, lLeg3;
	public AnimationEffect rLeg1, rLeg2, rLeg3;
	private AnimationEffect lClaw;
	private AnimationEffect rClaw;

	public Vector2 PsiPoint1, PsiPoint2, PsiPoint3;

	public ProjectileData psiProjectileData;
	public int currEggs = 0;
	public CreatureData orbData;
	/// <summary>
	/// psiCharge is the wanted orb state, set by the prep state and synced to clients. chargedUp is
	/// the state last applied, so the update reacts only when they differ.
	/// </summary>
	public bool psiCharge = false;
	public bool chargedUp = false;



	public override void BaseCreature_OnInit()
	{
		// The gateway is unpowered first, so it stays off while the boss lives. It is repowered
		// below only when the room already carries the defeat key.
		Placeable placeable = scriptedEntity.EOSWorld.placeableLayer.getPlaceableByTag(F.Dx("gateway"));
		if(placeable != null)
		{
			placeable.SetPowered(false);
		}
		var room = GetDungeonRoom();
		// onKill writes this same key into the room's custom data, so only a room without the key
		// gets a live boss.
		if(room != null && room.customData.contains(F.Dx("d14a")))
		{
			Debug.Log(F.Dx("d14b"));
			scriptedEntity.kill();
			if(placeable != null)
			{
				placeable.SetPowered(true);
			}
			return;
		}
		targetEntityTypeID = EntityType.Player;
		targetFactionID = 1;
		scriptedEntity.mask = CollisionType.B;
		scriptedEntity.checkAgainst = CollisionType.Both;
		scriptedEntity.name = F.Dx("The Master Brain");
		scriptedEntity.useBossHealthBar = true;
		faceVelocity = false;
		faceMostHated = false;
		scriptedEntity.ignoreDamage = false;
		scriptedEntity.ignoreGravity = true;
		// orbData, resolved from orbProjectile, is the creature CreateCreature spawns.
		orbData = EGame.i.getDatabase().getTangible<CreatureData>(orbProjectile);
		SetAnimation(F.Dx("hypnobrain/MasterBrainIdle"));
		scriptedEntity.currentAnim.alpha = 1;

		psiProjectileData = EGame.i.getDatabase().getTangible<ProjectileData>(F.Dx("Projectiles/PsychicProjectile"));

		// Only the non-client side runs the state machine, and it enters the fire state directly;
		// clients follow through the synced fields. That state's doEnter only resets a timer, so
		// it does not read the psi points assigned below.
		if(gc.net.IsClient == false)
		{
			FSM.ChangeState(MasterBrainWildFire.i);
		}

		//New psi charging stuffs

		PsiPoint1 = new Vector2(-scriptedEntity.offset.x + 0.1f, -scriptedEntity.offset.y + 0.35f);
		// The psi points are relative to the entity, with its offset undone, and FirePsi callers
		// add scriptedEntity.pos to them. The eyes below sit on the same three points.
		PsiPoint2 = new Vector2(-scriptedEntity.offset.x + -0.7f, -scriptedEntity.offset.y + -0.5f);
		PsiPoint3 = new Vector2(-scriptedEntity.offset.x + -1.5f, -scriptedEntity.offset.y + 0.35f);

		Eye1 = new AnimationEffect(-scriptedEntity.offset.x + 0.1f, -scriptedEntity.offset.y + 0.35f, F.Dx("hypnobrain/eye"), 64, 64, 0.066f, new int[]{0}, true);
		Eye2 = new AnimationEffect(-scriptedEntity.offset.x + -0.7f, -scriptedEntity.offset.y + -0.5f, F.Dx("hypnobrain/eye"), 64, 64, 0.066f, new int[]{0}, true);
		Eye3 = new AnimationEffect(-scriptedEntity.offset.x + -1.5f, -scriptedEntity.offset.y + 0.35f, F.Dx("hypnobrain/eye"), 64, 64, 0.066f, new int[]{0}, true);
		scriptedEntity.effects.addEffect(EffectDepth.Last, Eye1);
		scriptedEntity.effects.addEffect(EffectDepth.Last, Eye2);
		scriptedEntity.effects.addEffect(EffectDepth.Last, Eye3);
		Eye1.visible = true;
		Eye2.visible = true;
		Eye3.visible = true;
		Eye1.alpha = 1;
		Eye2.alpha = 1;
		Eye3.alpha = 1;
		Eye1.setFrame(5);
		Eye3.setFrame(3);

		AnimationPsiChargeOne = new AnimationEffect(PsiPoint1.x, PsiPoint1.y, F.Dx("hypnobrain/PsiOrbBrewingAnimation"), 128, 128, 0.066f, new int[]{0, 1, 2, 3, 4, 5}, true);
		AnimationPsiChargeTwo = new AnimationEffect(PsiPoint2.x, PsiPoint2.y, F.Dx("hypnobrain/PsiOrbBrewingAnimation"), 128, 128, 0.066f, new int[]{0, 1, 2, 3, 4, 5}, true);
		AnimationPsiChargeThree = new AnimationEffect(PsiPoint3.x, PsiPoint3.y, F.Dx("hypnobrain/PsiOrbBrewingAnimation"), 128, 128, 0.066f, new int[]{0, 1, 2, 3, 4, 5}, true);
		scriptedEntity.effects.addEffect(EffectDepth.Last, AnimationPsiChargeOne);
		scriptedEntity.effects.addEffect(EffectDepth.Last, AnimationPsiChargeTwo);
		scriptedEntity.effects.addEffect(EffectDepth.Last, AnimationPsiChargeThree);
		AnimationPsiChargeOne.setFrame(3);
		AnimationPsiChargeThree.setFrame(5);

		// Charge orbs start hidden; SetPsiCharge shows them when psiCharge is set.
		AnimationPsiChargeOne.visible = false;
		AnimationPsiChargeTwo.visible = false;
		AnimationPsiChargeThree.visible = false;

		//New legs
		lLeg1 = new AnimationEffect(-scriptedEntity.offset.x + 1.5f, -scriptedEntity.offset.y + 1.2f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		lLeg2 = new AnimationEffect(-scriptedEntity.offset.x + 2.5f, -scriptedEntity.offset.y + 1.3f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		lLeg3 = new AnimationEffect(-scriptedEntity.offset.x + 3.5f, -scriptedEntity.offset.y + 1.2f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		// Legs go into the First depth, while the eyes and orbs go into Last.
		scriptedEntity.effects.addEffect(EffectDepth.First, lLeg1);
		scriptedEntity.effects.addEffect(EffectDepth.First, lLeg2);
		scriptedEntity.effects.addEffect(EffectDepth.First, lLeg3);

		// The right legs mirror the left ones at negative x offsets and are flipped horizontally
		// below.
		rLeg1 = new AnimationEffect(-scriptedEntity.offset.x - 1.25f, -scriptedEntity.offset.y + 1.2f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		rLeg2 = new AnimationEffect(-scriptedEntity.offset.x - 2.25f, -scriptedEntity.offset.y + 1.3f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		rLeg3 = new AnimationEffect(-scriptedEntity.offset.x - 3.25f, -scriptedEntity.offset.y + 1.4f, F.Dx("hypnobrain/legWalk"), 32, 32, 0.1f, new int[]{0, 1, 2, 3, 4, 5}, true);
		scriptedEntity.effects.addEffect(EffectDepth.First, rLeg1);
		scriptedEntity.effects.addEffect(EffectDepth.First, rLeg2);
		scriptedEntity.effects.addEffect(EffectDepth.First, rLeg3);
		lLeg1.visible = true;
		lLeg2.visible = true;
		lLeg3.visible = true;
		lLeg1.alpha = 1;
		lLeg2.alpha = 1;
		lLeg3.alpha = 1;
		rLeg1.visible = true;
		rLeg2.visible = true;
		rLeg3.visible = true;
		rLeg1.alpha = 1;
		rLeg2.alpha = 1;
		rLeg3.alpha = 1;
		rLeg1.flipX = true;
		rLeg2.flipX = true;
		rLeg3.flipX = true;
		scriptedEntity.nav.mass = 5f;
	}
	public override void BaseCreature_Update()
	{
		if(phaseStorage < 1f)
		{
			WarpIn();
		}

		// The orbs follow psiCharge: shown (and the charge sound played) or hidden once as it changes.
		if(chargedUp != psiCharge)
		{
			// Node 3 is set last, so the sound check in SetPsiCharge passes on the third call.
			SetPsiCharge(1, psiCharge);
			SetPsiCharge(2, psiCharge);
			SetPsiCharge(3, psiCharge);
			chargedUp = psiCharge;
		}

		MovementControl();

		//New legs update
		lLeg1.update();
		// All nine body effects and the three orbs are stepped here each frame, hidden orbs
		// included.
		lLeg2.update();
		lLeg3.update();
		rLeg1.update();
		rLeg2.update();
		rLeg3.update();
		//Eyes update
		Eye1.update();
		Eye2.update();
		Eye3.update();
		//Charging update
		AnimationPsiChargeOne.update();
		AnimationPsiChargeTwo.update();
		AnimationPsiChargeThree.update();
	}
	public override void BaseCreature_OnCreateUpdate(Lidgren.Network.NetOutgoingMessage msg)
	{
		// The field order must match BaseCreature_OnReceiveUpdate: a float, then a bool, then
		// padding to a byte boundary.
		msg.Write(phaseStorage);
		msg.Write(psiCharge);
		msg.WritePadBits();
	}
	public override void BaseCreature_OnReceiveUpdate(Lidgren.Network.NetIncomingMessage msg)
	{
		// Reads the fields in write order. On a client, psiCharge then drives the orb visibility
		// check in BaseCreature_Update.
		phaseStorage = msg.ReadFloat();
		psiCharge = msg.ReadBoolean();
		msg.ReadPadBits();
	}
	public void MovementControl()
	{
		// Adds a sine bob to vertical velocity: sin(time × 10) × 1.3, with a period of about 0.63
		// s. At time 0.157 the sine is 1, so 1.3 is added.
		scriptedEntity.vel.y += Mathf.Sin((float)gc.system.Time * 1 / 0.1f) * (1.3f);
		// While the left timer runs, the entity moves left and the right timer is set to 10 on
		// each frame, so rightward motion can follow only after the left timer expires. Once both
		// have expired, the left timer is set to 9 and x velocity keeps its value for that frame.
		if(tDirectionChangeLeft.expired() == false)
		{
			scriptedEntity.vel.x = -5f;
			tDirectionChangeRight.set(10);
		}
		else if(tDirectionChangeRight.expired() == false)
		{
			scriptedEntity.vel.x = 5f;
		}
		else
		{
			tDirectionChangeLeft.set(9);
		}
	}
	public void SetPsiCharge(int psiNode, bool charge)
	{
		// Node numbers outside 1 to 3 change no visibility but still reach the sound check below.
		switch(psiNode)
		{
		case 1:
			AnimationPsiChargeOne.visible = charge;
			break;
		case 2:
			AnimationPsiChargeTwo.visible = charge;
			break;
		case 3:
			AnimationPsiChargeThree.visible = charge;
			break;
		}
		// Checks node three's visibility after a node is shown, so the sound plays once node three
		// is shown (and not while the orbs are hidden again).
		if(charge && AnimationPsiChargeThree.visible)
		{
			PlaySound(F.Dx("Sounds/Boss Chargin"), true);
			chargedUp = true;
		}
	}
	public void FirePsi(ProjectileData _projectileData, Vector2 _position)
	{
		Vector2 dir;
		// Each component is drawn independently from -1 to 1, so directions fill a square and
		// their lengths range from 0 up to about 1.41.
		dir.x = RandomExtensions.Range(rand, -1f, 1f);
		dir.y = RandomExtensions.Range(rand, -1f, 1f);

		ProjectileConfig config = new ProjectileConfig() {
			position = _position,
			muzzleForward = dir,
			fireSpeed = 8.0f,
			maxLifeTime = 15.0f,
			brightness = 0.78f,
			lightRadius = 3.0f
		};
		FireProjectile(_projectileData, config);
	}
	public void WarpIn()
	{
	}
	public void CreateCreature()
	{
		// The count is rebuilt from nearEntities on each call, and only creatures whose data guid
		// equals the orb guid are counted. That literal matches orbProjectile's default, so the
		// two must change together.
		currentCreatures = 0;
		foreach(Entity entity in scriptedEntity.nearEntities)
		{
			if(entity == null) continue;
			if(entity.entityTypeID == EntityType.Creature)
			{
				if(((Creature)(entity)).data.guid == F.Dx("enemies/TwinHypnoOrb"))
				{
					currentCreatures += 1;
				}
			}
		}
		// At most one orb is spawned per call, at pos minus offset. For example, 3 nearby orbs
		// lead to a fourth being spawned, while 4 lead to none.
		if(currentCreatures < maxCreatures)
		{
			EGame.i.getCreatureFactory().Create(orbData, scriptedEntity.currentWorld, scriptedEntity.pos.x - scriptedEntity.offset.x, scriptedEntity.pos.y - scriptedEntity.offset.y, false);
		}
	}
	public override void onKill()
	{
		// The gateway and the room flag are set only when health is exactly 0, so removals with
		// health left skip them.
		if(scriptedEntity.health == 0)
		{
			Placeable placeable = scriptedEntity.EOSWorld.placeableLayer.getPlaceableByTag(F.Dx("gateway"));
			Debug.Log(F.Dx("d145") + (placeable != null));
			if(placeable != null)
			{
				placeable.SetPowered(true);
				Debug.Log(F.Dx("d166") + placeable.IsPowered() + F.Dx("d169") + placeable.Solid);
			}

			var room = GetDungeonRoom();
			if(room == null)
			{
				Debug.Log(F.Dx("d184"));
			}
			if(room == null) return;
			room.customData.set(F.Dx("d14a"), true);
		}
		base.onKill();
	}
}
