/// <summary>
/// Idle state for MassiveJelly: gentle wander steering at speed 5 with the base animation,
/// switching to MassiveJellyAttack as soon as a non-null hate target appears.
/// </summary>
public class MassiveJellyWander : FState<BaseCreature>
{
	public static MassiveJellyWander i = new MassiveJellyWander();
	public void doEnter(FSM<BaseCreature> fsm, MassiveJelly entity)
	{
		fsm.agent.scriptedEntity.nav.SetConfiguration(new SteeringConfiguration() {
			wanderRadius = 10,
			wanderDistance = 1,
			wanderJitter = 0.25f,
			wanderPower = 1f
		});
		fsm.agent.scriptedEntity.nav.maxSpeed = 5;
		entity.SetAnimation(F.Dx("enemies/massive jelly"));
	}
	public void OnHateChange(FSM<BaseCreature> fsm, MassiveJelly entity, IAggroTarget oldTarget, IAggroTarget newTarget)
	{
		if(newTarget != null)
		{
			fsm.ChangeState(MassiveJellyAttack.i);
		}
	}
}
