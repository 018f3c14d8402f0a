/*
 * Defines a ground creature that wanders, chases its most hated target, and blows up, damaging
 * nearby targets. Init sets physics, randomised speeds and a random starting direction. On
 * non-client peers it also starts the wander state, with SmallKamakaziBoom as the global state.
 * Those states read and write the public fields here, such as lastTrace, wallGrindTime, the timers
 * and the speeds. KillMe performs the blast; on the server it also sends a BlowUp message, so each
 * receiver runs KillMe on its copy.
 */
using Hacks;
using Lidgren.Network;

[Factory("Creatures", "SmallKamakaziDrone")]
public class SmallKamakaziDrone : BaseCreature {
	public TraceResult lastTrace;
	public float wallGrindTime;
	public float speedVariation;
	public float CHASE_SPEED;
	public float WANDER_SPEED;
	public bool lastDirection;
	public bool hasJumped;
	public bool hasFirstLanded;
	public Timer jumpTimer = new Timer(1.5d);
	public Timer jumpSoundCoolDown = new Timer(1.2d);
	public Timer attackSound = new Timer(1.5d);
	public Timer explodeTimeBuffer = new Timer(2d);
	public Timer lifeTimer = new Timer(8d);
	public int damageRange = 5;

	public SmallKamakaziDrone() {
	}

	public override void BaseCreature_OnInit() {
		targetFactionID = 1;
		scriptedEntity.mask = CollisionType.B;
		scriptedEntity.checkAgainst = CollisionType.Both;
		scriptedEntity.gravityFactor = 1.0f;
		scriptedEntity.maxVel = new UnityEngine.Vector2(8.0f, 20f);
		// The field's current value is passed as the default; if getFloat reports failure, chase
		// speed falls back to 20 and wander speed to 10.
		if(!scriptedEntity.data.customData.getFloat(f.S.A.jw(-1342736636), out CHASE_SPEED, CHASE_SPEED)) {
			CHASE_SPEED = 20f;
		}
		if(!scriptedEntity.data.customData.getFloat(f.S.A.jw(-1342742882), out WANDER_SPEED, WANDER_SPEED)) {
			WANDER_SPEED = 10f;
		}
		// Adds per-drone jitter: base speeds of 10 and 20 end up anywhere from 10 to 15 and from
		// 20 to 35.
		WANDER_SPEED = WANDER_SPEED + (float) (rand.NextDouble() * 5.0);
		CHASE_SPEED = CHASE_SPEED + (float) (rand.NextDouble() * 15.0);
		scriptedEntity.accel.x = rand.NextDouble() > 0.5 ? -WANDER_SPEED : WANDER_SPEED;
		SetAnimation(f.S.A.jw(-1342827120));

		if(!gc.net.IsClient) {
			FSM.ChangeState(SmallKamakaziDroneWander.i);
			FSM.SetGlobalState(SmallKamakaziBoom.i);
		}
	}

	public override void BaseCreature_OnReceiveMessage(NetIncomingMessage msg) {
		SmallKamakaziDrone.KamakaziEvent eventType = (SmallKamakaziDrone.KamakaziEvent) msg.ReadByte();
		if(eventType == SmallKamakaziDrone.KamakaziEvent.BlowUp) {
			KillMe();
		}
	}

	public override void BaseCreature_Update() {
		// The first touch of the ground swaps the animation and restarts explodeTimeBuffer, so
		// SmallKamakaziBoom cannot fire until 2 seconds after landing.
		if(scriptedEntity.standing && !hasFirstLanded) {
			SetAnimation(f.S.A.jw(-1342748223));
			explodeTimeBuffer.reset();
			hasFirstLanded = true;
		}
		if(scriptedEntity.standing && hasJumped) {
			hasJumped = false;
		}
		base.BaseCreature_Update();
	}

	public void forceJump(int jumpPower) {
		scriptedEntity.vel.y = -jumpPower;
	}

	public void KillMe() {
		PlaySound(this.CreatureData.deathSound, true);
		if(gc.net.IsServer) {
			NetOutgoingMessage response = gc.net.CreateMessage();
			// Byte 0 is KamakaziEvent.BlowUp, the value BaseCreature_OnReceiveMessage checks for.
			response.Write((byte) 0);
			SendMessage(response, false);
		}
		AggroTarget[] blastTargets = GetAggroTargets();
		BlastIndicator.SetIndicator(damageRange, scriptedEntity.pos.x, scriptedEntity.pos.y, (EdgeDynamicWorld) scriptedEntity.currentWorld, 0, -1);
		foreach(AggroTarget aggro in blastTargets) {
			if(aggro.target == null)
				continue;
			// Only faction-1 targets closer than damageRange, which is 5, are hit. A placeable,
			// meaning a target whose UID is not -1, takes contact damage. Any other EoS entity
			// takes attack damage.
			if(UnityEngine.Vector2.Distance(aggro.target.GetPosition(), scriptedEntity.GetPosition()) < damageRange && aggro.target.GetFactionID() == 1) {
				if(aggro.target.GetPlaceableUID() != -1) {
					if(aggro.target.IsTargetable() && aggro.target.GetFactionID() == targetFactionID && this.CreatureData.contactPlaceableDamage != 0) {
						Placeable damageTarget = (Placeable) aggro.target;
						damageTarget.receiveDamage(this.CreatureData.contactPlaceableDamageType, this.CreatureData.contactPlaceableDamage, scriptedEntity, true);
					}
				}
				else if(aggro.target.GetEoSEntity() != null) {
					EoSEntity entityTarget = (EoSEntity) aggro.target;
					entityTarget.receiveDamage(this.CreatureData.attackDamageType, this.CreatureData.attackDamage, scriptedEntity, DamageInfo.None, true);
				}
			}
		}
		scriptedEntity.kill();
	}

	public enum KamakaziEvent {
		BlowUp = 0
	}
}
