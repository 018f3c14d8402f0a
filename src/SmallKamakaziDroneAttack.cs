/// <summary>
/// Chase state for SmallKamakaziDrone. On entry it sets horizontal acceleration to CHASE_SPEED in
/// the current direction and arms jumpTimer for a random 0 to 2 seconds. collideTerrain stores
/// every trace and makes a standing drone jump when it hits a wall. After a full second of wall
/// contact, doExecute reverses direction. Otherwise a standing drone steers toward its most hated
/// target. When jumpTimer expires and that target is more than 3 units higher (y smaller by over
/// 3), the drone jumps with a 70% chance at jumpPower plus 0 to 20. Losing the target returns the
/// drone to wandering.
/// </summary>
public class SmallKamakaziDroneAttack : FState<BaseCreature> {
	private const float MAX_WALL_TIME = 1f;
	private const float PLAYER_OFFSET = 3f;

	public SmallKamakaziDroneAttack() {
	}
	public static SmallKamakaziDroneAttack i = new SmallKamakaziDroneAttack();
	public void doEnter(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		entity.scriptedEntity.accel.x = entity.CHASE_SPEED * UnityEngine.Mathf.Sign(entity.scriptedEntity.accel.x);
		entity.wallGrindTime = 0f;
		entity.jumpTimer.set((float) (SmallKamakaziDrone.rand.NextDouble() * 2.0));
	}

	public void collideTerrain(FSM<BaseCreature> fsm, SmallKamakaziDrone entity, TraceResult trace) {
		if(trace.collision.x && entity.scriptedEntity.standing) {
			entity.scriptedEntity.vel.y = -this.RollJumpPower(20f, entity);
		}
		entity.lastTrace = trace;
	}

	public void doExecute(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		if(entity.lastTrace.collision.x) {
			entity.wallGrindTime += gc.system.tick;
			if(entity.wallGrindTime >= SmallKamakaziDroneAttack.MAX_WALL_TIME) {
				entity.scriptedEntity.accel.x = -entity.scriptedEntity.accel.x;
				entity.wallGrindTime = 0f;
			}
		}
		else {
			entity.wallGrindTime = 0f;
			if(entity.MostHated != null) {
				if(entity.scriptedEntity.standing) {
					entity.scriptedEntity.accel.x = entity.CHASE_SPEED * UnityEngine.Mathf.Sign(entity.MostHated.GetPosition().x - entity.scriptedEntity.pos.x);
				}
				if(entity.scriptedEntity.standing) {
					if(entity.MostHated.GetPosition().y < entity.scriptedEntity.pos.y - 3f && entity.jumpTimer.expired()) {
						if(SmallKamakaziDrone.rand.NextDouble() > 0.3) {
							entity.scriptedEntity.vel.y = -RollJumpPower(20f, entity);
						}
						entity.jumpTimer.set((float) (SmallKamakaziDrone.rand.NextDouble() * 2.0));
					}
				}
			}
		}
	}

	public void OnHateChange(FSM<BaseCreature> fsm, SmallKamakaziDrone entity, IAggroTarget oldTarget, IAggroTarget newTarget) {
		if(newTarget == null) {
			fsm.ChangeState(SmallKamakaziDroneWander.i);
		}
	}

	public float RollJumpPower(float powerVariance, SmallKamakaziDrone entity) {
		return entity.CreatureData.jumpPower + (float) (SmallKamakaziDrone.rand.NextDouble() * 20.0);
	}
}
