/*
 * Chase state for MassiveJelly. On entry and on every tick it re-aims steering at the most hated
 * target and fires when fireTimer expires. It falls back to wandering once hate is cleared.
 */
using UnityEngine;

public class MassiveJellyAttack : FState<BaseCreature>
{
	public static MassiveJellyAttack i = new MassiveJellyAttack();
	/// <summary>
	/// Static and shared by every jelly in this state. UpdatePursuit rewrites its pursuit target
	/// and offset before each SetConfiguration call.
	/// </summary>
	private static SteeringConfiguration steeringConfig = new SteeringConfiguration() {
		pursuitOffset = new Vector2(9, -2),
		pursuitPower = 10.0f,
		wanderRadius = 15,
		wanderDistance = 2,
		wanderJitter = 1,
		wanderPower = 7
	};
	public void doEnter(FSM<BaseCreature> fsm, MassiveJelly entity)
	{
		UpdatePursuit(fsm, entity.MostHated, entity);
		fsm.agent.scriptedEntity.nav.maxSpeed = 10;
	}
	public void OnHateChange(FSM<BaseCreature> fsm, MassiveJelly entity, IAggroTarget oldTarget, IAggroTarget newTarget)
	{
		if(newTarget != null)
		{
			UpdatePursuit(fsm, newTarget, entity);
		}
		else
		{
			fsm.ChangeState(MassiveJellyWander.i);
		}
	}
	public void doExecute(FSM<BaseCreature> fsm, MassiveJelly entity)
	{
		UpdatePursuit(fsm, entity.MostHated, entity);
		if(entity.fireTimer.expired())
		{
			entity.fireTimer.reset();
			entity.Fire();
		}
	}
	private void UpdatePursuit(FSM<BaseCreature> fsm, IAggroTarget target, MassiveJelly entity)
	{
		if(target == null) return;
		// Targets that are not an EoSEntity leave the steering as it was.
		if(target is EoSEntity)
		{
			EoSEntity targetEntity = (EoSEntity)(target);
			steeringConfig.pursuitNav = targetEntity.nav;
			Vector2 offset = new Vector2(-5, -5);
			// The offset's x flips toward the jelly's side. For example, a target at x 3 and a
			// jelly at x 8 give (5, -5).
			if(targetEntity.pos.x < entity.scriptedEntity.pos.x)
			{
				offset.x *= -1;
			}
			steeringConfig.pursuitOffset = offset;
			fsm.agent.scriptedEntity.nav.SetConfiguration(steeringConfig);
		}
	}
}
