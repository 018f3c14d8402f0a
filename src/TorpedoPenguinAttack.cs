/*
 * The attack state stops any jump, plays a ground or air shooting animation, fires one acid
 * projectile on animation frame 5 and then clears hate. It hands control back to the wander state
 * whenever the hate target becomes null.
 */
using UnityEngine;

	public class TorpedoPenguinAttack : FState<BaseCreature>
	{
		public TorpedoPenguinAttack()
		{
		}

		/// <summary>
		/// Single shared instance used by FSM.ChangeState calls.
		/// </summary>
		public static TorpedoPenguinAttack i = new TorpedoPenguinAttack();

		public void doEnter(FSM<BaseCreature> fsm, TorpedoPenguin penguin)
		{
			penguin.StopRocketJump();
			if (penguin.scriptedEntity.standing)
			{
				penguin.SetAnimation("baby_penguin_shootground");
			}
			else
			{
				penguin.SetAnimation("baby_penguin_shootfly");
			}
		}

		public void OnAnimationFrame(FSM<BaseCreature> fsm, TorpedoPenguin penguin, string animationName, int frame, int loop)
		{
			if (frame == 5)
			{
				Vector2 position = penguin.scriptedEntity.pos;
				position.y += 1f;
				ProjectileConfig projectileConfig = new ProjectileConfig
				{
					position = position
				};
				// The shot travels -1 on x when the current animation is not flipped and +1 when
				// it is, the same facing rule the wander state uses for its scan.
				projectileConfig.muzzleForward = new Vector2((!penguin.scriptedEntity.currentAnim.flipX) ? -1 : 1, 0f);
				projectileConfig.fireSpeed = 20f;
				projectileConfig.maxLifeTime = 5f;
				projectileConfig.brightness = 0.23f;
				projectileConfig.lightRadius = 5f;
				penguin.FireProjectile(EGame.i.getDatabase().getTangible<ProjectileData>("projectiles/eos_acid_01"), projectileConfig);
				// Hate is cleared after every shot.
				penguin.ClearHate(0.0);
			}
		}

		public void OnHateChange(FSM<BaseCreature> fsm, TorpedoPenguin penguin, IAggroTarget oldTarget, IAggroTarget newTarget)
		{
			if (newTarget == null)
			{
				fsm.ChangeState(TorpedoPenguinWander.i);
			}
		}
	}
