/// <summary>
/// Wander state for SmallKamakaziDrone. On entry it sets horizontal acceleration to WANDER_SPEED in
/// the current direction. Every terrain trace is stored, and a standing drone that hits a wall
/// jumps at its base jumpPower with an 80% chance. Once wall contact lasts 2 seconds, each update
/// has a 50% chance to reverse direction and restart the count. Gaining any target switches the
/// drone to the attack state.
/// </summary>
public class SmallKamakaziDroneWander : FState<BaseCreature> {
	private const float MAX_WALL_TIME = 2f;

	public SmallKamakaziDroneWander() {
	}
	public static SmallKamakaziDroneWander i = new SmallKamakaziDroneWander();
	public void doEnter(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		entity.scriptedEntity.accel.x = entity.WANDER_SPEED * UnityEngine.Mathf.Sign(entity.scriptedEntity.accel.x);
		entity.wallGrindTime = 0f;
	}

	public void collideTerrain(FSM<BaseCreature> fsm, SmallKamakaziDrone entity, TraceResult trace) {
		if(trace.collision.x && entity.scriptedEntity.standing && SmallKamakaziDrone.rand.NextDouble() > 0.2) {
			entity.scriptedEntity.vel.y = -entity.CreatureData.jumpPower;
		}
		entity.lastTrace = trace;
	}

	public void doExecute(FSM<BaseCreature> fsm, SmallKamakaziDrone entity) {
		if(entity.lastTrace.collision.x) {
			entity.wallGrindTime += gc.system.tick;
			if(entity.wallGrindTime >= SmallKamakaziDroneWander.MAX_WALL_TIME && SmallKamakaziDrone.rand.NextDouble() > 0.5) {
				entity.scriptedEntity.accel.x = entity.WANDER_SPEED * -UnityEngine.Mathf.Sign(entity.scriptedEntity.accel.x);
				entity.wallGrindTime = 0f;
			}
		}
		else {
			entity.wallGrindTime = 0f;
		}
	}

	public void OnHateChange(FSM<BaseCreature> fsm, SmallKamakaziDrone entity, IAggroTarget oldTarget, IAggroTarget newTarget) {
		if(newTarget != null) {
			fsm.ChangeState(SmallKamakaziDroneAttack.i);
		}
	}
}
