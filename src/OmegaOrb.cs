using UnityEngine;

/// <summary>
/// A floating orb (also the Master Brain's hypno orbs): it waits until it has a target, is
/// released (OmegaBallRelease) to fly straight at it, bounces off the tiles and bursts on touching
/// a target or after LifeTime seconds; its data's contactDamage hurts what it touches.
/// </summary>
[FactoryAttribute("Creatures", "OmegaOrb")]
public class OmegaOrb : BaseCreature
{
	public const float Speed = 12f, LifeTime = 10f;
	private readonly Timer life = new Timer(LifeTime);

	public override void BaseCreature_OnInit()
	{
		scriptedEntity.ignoreGravity = true;
		scriptedEntity.bounciness = 1f;
		faceMostHated = false;
	}

	public override void BaseCreature_Update()
	{
		if (FSM.CurrentState == null && MostHated != null && !gc.net.IsClient)
			FSM.ChangeState(OmegaBallRelease.Instance);
		if (life.expired())
			scriptedEntity.kill();
	}

	/// <summary>Flies at the most hated target (or a random way without one).</summary>
	public void SetDirection()
	{
		Vector2 way = MostHated != null ? MostHated.GetPosition() - scriptedEntity.GetPosition() : rand.Direction();
		scriptedEntity.vel = way.normalized * Speed;
	}

	public override void BaseCreature_OnCheck(Entity other)
	{
		if (FSM.CurrentState != null && other.factionID == targetFactionID)
			scriptedEntity.kill();
	}
}
