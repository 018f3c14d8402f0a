/*
 * Holds three MasterBrain states. Entrance waits for phaseStorage to reach 1, then moves to the
 * prep state. The prep state raises psiCharge for five seconds, then enters the fire state. The
 * fire state never leaves: it fires three psi shots whenever tWildFire expires and tries to spawn
 * an orb every 15 seconds.
 */
using UnityEngine;

public class MasterBrainEntrance : FState<BaseCreature>
{
	public static MasterBrainEntrance i = new MasterBrainEntrance();
	public void doEnter(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		_entity.PhaseInTime.reset();
	}
	public void doExecute(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		if(_entity.phaseStorage >= 1f)
		{
			_entity.scriptedEntity.ignoreDamage = false;
			fsm.ChangeState(MasterBrainWildFirePrep.i);
		}
	}
}
public class MasterBrainWildFire : FState<BaseCreature>
{
	public static MasterBrainWildFire i = new MasterBrainWildFire();
	public void doEnter(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		_entity.tHypnoWildFire.reset();
	}
	public void doExecute(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		// tWildFire is 0.15 s, so three shots go out about every 0.15 s, one from each psi point
		// offset from pos.
		if(_entity.tWildFire.expired())
		{
			_entity.FirePsi(_entity.psiProjectileData, _entity.scriptedEntity.pos + _entity.PsiPoint1);
			_entity.FirePsi(_entity.psiProjectileData, _entity.scriptedEntity.pos + _entity.PsiPoint2);
			_entity.FirePsi(_entity.psiProjectileData, _entity.scriptedEntity.pos + _entity.PsiPoint3);
			_entity.tWildFire.reset();
		}
		if(_entity.tHypnoWildFire.expired())
		{
			_entity.CreateCreature();
			_entity.tHypnoWildFire.reset();
		}
	}
}
public class MasterBrainWildFirePrep : FState<BaseCreature>
{
	public static MasterBrainWildFirePrep i = new MasterBrainWildFirePrep();
	public void doEnter(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		_entity.tHypnoWildFirePrep.reset();
		_entity.psiCharge = true;
	}
	public void doExecute(FSM<BaseCreature> fsm, MasterBrain _entity)
	{
		if(_entity.tHypnoWildFirePrep.expired())
		{
			// Clearing psiCharge hides the charge orbs on the next MasterBrain update through its
			// change check.
			_entity.psiCharge = false;

			fsm.ChangeState(MasterBrainWildFire.i);
		}
	}
}
