using UnityEngine;

namespace Hacks
{
	/// <summary>
	/// The snail's one state: it crawls at WANDER_SPEED, turning around when wanderVariance runs
	/// out, hops walls (at most once per jumpTimer) and turns back after grinding on one for 2
	/// seconds; with a target it crawls toward it at CHASE_SPEED.
	/// </summary>
	public class SnailWander : FState<BaseCreature>
	{
		private const float MAX_WALL_TIME = 2f;
		public static SnailWander i = new SnailWander();

		public void doEnter(FSM<BaseCreature> fsm, Snail entity)
		{
			entity.scriptedEntity.accel.x = entity.WANDER_SPEED * Mathf.Sign(entity.scriptedEntity.accel.x);
			entity.wallGrindTime = 0f;
			entity.changeWanderTime(entity);
		}

		public void collideTerrain(FSM<BaseCreature> fsm, Snail entity, TraceResult trace)
		{
			if (trace.collision.x && entity.scriptedEntity.standing && entity.jumpTimer.expired())
			{
				entity.forceJump((int)entity.CreatureData.jumpPower);
				entity.jumpTimer.reset();
			}
			entity.lastTrace = trace;
		}

		public void doExecute(FSM<BaseCreature> fsm, Snail entity)
		{
			Entity self = entity.scriptedEntity;
			if (entity.lastTrace != null && entity.lastTrace.collision.x)
			{
				entity.wallGrindTime += gc.system.tick;
				if (entity.wallGrindTime >= MAX_WALL_TIME)
				{
					self.accel.x = -self.accel.x;
					entity.wallGrindTime = 0f;
				}
				return;
			}
			entity.wallGrindTime = 0f;
			if (entity.MostHated != null)
				self.accel.x = entity.CHASE_SPEED * Mathf.Sign(entity.MostHated.GetPosition().x - self.pos.x);
			else if (entity.wanderVariance.expired())
			{
				self.accel.x = -entity.WANDER_SPEED * Mathf.Sign(self.accel.x);
				entity.changeWanderTime(entity);
			}
			else
				self.accel.x = entity.WANDER_SPEED * Mathf.Sign(self.accel.x);
		}
	}
}
