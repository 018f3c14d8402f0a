/*
 * The wander state walks in a random direction, scans ahead each tick for faction 1 entities to
 * hate, and on hitting a wall either rocket-jumps or turns around. It switches to the attack state
 * as soon as a hate target appears.
 */
using UnityEngine;
public class TorpedoPenguinWander : FState<BaseCreature>
	{
		public TorpedoPenguinWander()
		{
		}

		public static TorpedoPenguinWander i = new TorpedoPenguinWander();

		public void doEnter(FSM<BaseCreature> fsm, TorpedoPenguin penguin)
		{
			penguin.scriptedEntity.accel.x = ((BaseCreature.rand.NextDouble() > 0.5) ? penguin.CreatureData.maxSpeed : (-penguin.CreatureData.maxSpeed));
			penguin.SetAnimation("baby_penguin_walk");
		}

		public void doExecute(FSM<BaseCreature> fsm, TorpedoPenguin penguin)
		{
			if (penguin.scriptedEntity.EOSWorld == null)
			{
				return;
			}
			EdgeDynamicWorld world = penguin.scriptedEntity.EOSWorld;
			float start_x = penguin.scriptedEntity.pos.x + 0.5f;
			float start_y = penguin.scriptedEntity.pos.y + 0.5f;
			// The scan starts half a unit up and right of the entity position and runs 10 units
			// toward the current facing (negative x when not flipped).
			int dir_x = (!penguin.scriptedEntity.currentAnim.flipX) ? -10 : 10;
			int hitCount = world.raycastEntities(start_x, start_y, dir_x, 0f, penguin.scriptedEntity, ref penguin.raycastEntities);
			if (hitCount != 0)
			{
				Entity[] raycastEntities = penguin.raycastEntities;
				int i = 0;
				// Results are read until the first null or the end of the 16-slot buffer; hitCount
				// is only tested for zero.
				while (i < raycastEntities.Length)
				{
					Entity player = raycastEntities[i];
					if (player == null)
					{
						break;
					}
					// Faction 1 matches the targetFactionID set at init, and each matching entity
					// gains 0.5 hate per tick it is seen.
					if (player.factionID == 1)
					{
						penguin.AddHate(player, 0.5f);
					}
					i++;
				}
			}
		}

		public void collideTerrain(FSM<BaseCreature> fsm, TorpedoPenguin penguin, TraceResult trace)
		{
			if (trace.collision.x)
			{
				// On a horizontal collision there is an even chance to jump when standing, using
				// preset 0, 1 or 2 (Next excludes its upper bound of 3). Otherwise the walking
				// acceleration is reversed.
				if (BaseCreature.rand.NextDouble() > 0.5 && penguin.scriptedEntity.standing)
				{
					penguin.UseRocketPack(BaseCreature.rand.Next(0, 3));
				}
				else
				{
					penguin.scriptedEntity.accel.x = -penguin.scriptedEntity.accel.x;
				}
			}
		}

		public void OnHateChange(FSM<BaseCreature> fsm, TorpedoPenguin penguin, IAggroTarget oldTarget, IAggroTarget newTarget)
		{
			if (newTarget != null)
			{
				fsm.ChangeState(TorpedoPenguinAttack.i);
			}
		}
	}
