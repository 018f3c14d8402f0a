/*
 * A creature walks back and forth, rocket-jumps with one of three preset JumpSettings, and freezes
 * in place while it has a hated target. Init sets its collision settings and a random walking
 * direction, and only non-client instances start the wander state. Update picks an animation from
 * velocity while neither jumping nor hating. Only on non-clients, Update then restores walking
 * speed after landing, ends finished jumps and zeroes motion while a target is hated.
 * TorpedoPenguinWander and TorpedoPenguinAttack drive it through UseRocketPack and StopRocketJump.
 */
using System;
using UnityEngine;

	[Factory("Creatures", "TorpedoPenguin")]
	public class TorpedoPenguin : BaseCreature
	{
		private JumpSetting jumpSetting;

		/// <summary>
		/// The three presets differ only in jumpPower (8, 10, 12); the wander state picks index 0,
		/// 1 or 2 at random.
		/// </summary>
		private JumpSetting[] jumpSettings = new JumpSetting[]
		{
			new JumpSetting
			{
				maxVel = new Vector2(10f, 20f),
				forwardPower = 8f,
				jumpPower = 8f
			},
			new JumpSetting
			{
				maxVel = new Vector2(10f, 20f),
				forwardPower = 8f,
				jumpPower = 10f
			},
			new JumpSetting
			{
				maxVel = new Vector2(10f, 20f),
				forwardPower = 8f,
				jumpPower = 12f
			}
		};

		/// <summary>
		/// Reused buffer for entity raycast hits filled by the wander state; a null entry ends the
		/// list.
		/// </summary>
		public Entity[] raycastEntities = new Entity[16];

		public Timer fireRate = new Timer(1.0);

		public TorpedoPenguin()
		{
		}

		public override void BaseCreature_OnInit()
		{
			this.targetFactionID = 1;
			this.scriptedEntity.nearEntityRange = 0.01f;
			this.scriptedEntity.mask = CollisionType.B;
			this.scriptedEntity.checkAgainst = CollisionType.Both;
			this.scriptedEntity.gravityFactor = 1f;
			this.scriptedEntity.maxVel = new Vector2(8f, 20f);
			// A coin flip picks positive or negative maxSpeed as the starting walk direction.
			this.scriptedEntity.accel.x = ((BaseCreature.rand.NextDouble() > 0.5) ? this.CreatureData.maxSpeed : (-this.CreatureData.maxSpeed));
			if (!gc.net.IsClient)
			{
				this.FSM.ChangeState(TorpedoPenguinWander.i);
			}
		}

		public override void BaseCreature_Update()
		{
			if (this.jumpSetting == null && this.MostHated == null)
			{
				if (!this.scriptedEntity.standing && this.scriptedEntity.vel.y > 2f)
				{
					this.SetAnimation("baby_penguin_fly");
				}
				else if (this.scriptedEntity.vel.x != 0f)
				{
					this.SetAnimation("baby_penguin_walk");
				}
				else
				{
					this.SetAnimation("baby_penguin_stand");
				}
			}
			if (gc.net.IsClient)
			{
				return;
			}
			// After landing or once the jump ends, acceleration keeps its sign at full maxSpeed
			// and maxVel is capped at (5, 20), below the (8, 20) set at init.
			if (this.scriptedEntity.standing || (this.jumpSetting != null && !this.jumpSetting.IsJumping()))
			{
				this.scriptedEntity.accel.x = Mathf.Sign(this.scriptedEntity.accel.x) * this.CreatureData.maxSpeed;
				this.scriptedEntity.maxVel = new Vector2(5f, 20f);
			}
			if (this.jumpSetting != null && !this.jumpSetting.IsJumping())
			{
				this.StopRocketJump();
			}
			// While a target is hated, gravity, acceleration and velocity are zeroed each update,
			// so the penguin holds still for the attack state.
			if (this.mostHated != null)
			{
				this.scriptedEntity.gravityFactor = 0f;
				this.scriptedEntity.accel = Vector2.zero;
				this.scriptedEntity.vel = Vector2.zero;
			}
		}

		public void StopRocketJump()
		{
			this.scriptedEntity.vel.y = 0f;
			this.SetAnimation("baby_penguin_stand");
			this.jumpSetting = null;
		}

		public override void BaseCreature_OnAnimationChange(string newAnimation)
		{
			// Gravity is off for animations ending in "walk" and on for all others, and it is
			// forced off while a target is hated.
			this.scriptedEntity.gravityFactor = ((!newAnimation.EndsWith("walk")) ? 1 : 0);
			if (this.mostHated != null)
			{
				this.scriptedEntity.gravityFactor = 0f;
			}
		}

		public void UseRocketPack(int jumpTypeIndex)
		{
			if (!this.scriptedEntity.standing)
			{
				return;
			}
			// A jump starts only from standing, and not while the current setting reports itself
			// blocked.
			if (this.jumpSetting != null && this.jumpSetting.IsBlocked())
			{
				return;
			}
			// The shared preset object is kept as the active jump, and its set call applies it to
			// the entity.
			this.jumpSetting = this.jumpSettings[jumpTypeIndex];
			this.jumpSettings[jumpTypeIndex].set(this.scriptedEntity);
			this.SetAnimation("baby_penguin_jumpuplaunch");
		}
	}
