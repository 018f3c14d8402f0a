/*
 * Defines a ground creature with fixed collision, randomised wander and chase speeds, and a random
 * starting direction; on non-client peers it starts in SnailWander. Update tracks hasJumped from
 * whether the creature is standing, and changeWanderTime rearms wanderVariance with a random
 * duration.
 */
using System;
using Hacks;

[Factory("Creatures", "Snail")]
public class Snail : BaseCreature {
	public TraceResult lastTrace;
	public float wallGrindTime;
	public float speedVariation;
	public float CHASE_SPEED;
	public float WANDER_SPEED;
	public bool lastDirection;
	public bool hasJumped;
	public Timer jumpTimer = new Timer(1.5d);
	public Timer jumpSoundCoolDown = new Timer(1.2d);
	public Timer wanderVariance = new Timer(3d);
	public Timer attackSound = new Timer(1.5d);

	public Snail() {
	}

	public override void BaseCreature_OnInit() {
		targetFactionID = 1;
		scriptedEntity.collides = Collides.Fixed;
		scriptedEntity.mask = CollisionType.B;
		scriptedEntity.checkAgainst = CollisionType.Both;
		scriptedEntity.gravityFactor = 1.0f;
		// Caps horizontal speed at 4, half the kamikaze drone's cap of 8.
		scriptedEntity.maxVel = new UnityEngine.Vector2(4.0f, 20f);
		// If getFloat reports failure, the speeds fall back to 20 and 10. Both then get jitter, 0
		// to 15 and 0 to 5, so a wander speed of 10 becomes 10 to 15.
		if(!scriptedEntity.data.customData.getFloat("chase_speed", out CHASE_SPEED, CHASE_SPEED)) {
			CHASE_SPEED = 20f;
		}
		if(!scriptedEntity.data.customData.getFloat("wander_speed", out WANDER_SPEED, WANDER_SPEED)) {
			WANDER_SPEED = 10f;
		}
		WANDER_SPEED = WANDER_SPEED + (float) (rand.NextDouble() * 5.0);
		CHASE_SPEED = CHASE_SPEED + (float) (rand.NextDouble() * 15.0);
		scriptedEntity.accel.x = rand.NextDouble() > 0.5 ? -WANDER_SPEED : WANDER_SPEED;
		SetAnimation("walk_cycle");

		if(!gc.net.IsClient) {
			FSM.ChangeState(SnailWander.i);
		}
	}

	public override void BaseCreature_OnCheck(Entity other) {
		if(other.factionID == 1 && attackSound.expired()) {
			attackSound.reset();
		}
	}

	public override void BaseCreature_Update() {

		if(!scriptedEntity.standing) {
			hasJumped = true;
		}
		if(scriptedEntity.standing && hasJumped) {
			hasJumped = false;
		}
		base.BaseCreature_Update();
	}

	public void forceJump(int jumpPower) {
		scriptedEntity.vel.y = -jumpPower;
	}

	public void changeWanderTime(Snail entity) {
		entity.wanderVariance.set(Snail.rand.Range(2f, 15f));
	}
}
