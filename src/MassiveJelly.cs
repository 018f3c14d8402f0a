/*
 * Defines a creature that steers by navigator, pulses an area effect on nearby players every five
 * seconds and fires paired projectiles. When not a client, it starts in MassiveJellyWander. The
 * wander and attack state classes drive movement, and the attack state calls Fire when fireTimer
 * expires. BaseCreature_Update runs only the effect pulse.
 */
using UnityEngine;

[FactoryAttribute("Creatures", "MassiveJelly")]
public class MassiveJelly : BaseCreature
{
	/// <summary>
	/// Loaded once at init and reused by both shots in Fire.
	/// </summary>
	private ProjectileData projectileData;
	public Timer fireTimer = new Timer(1.5);
	public Timer effectPulse = new Timer(5);
	public string aoeEffect = F.Dx("Effects/BlackRune");
	public Timer moveLoopDelay = new Timer(1);
	public override void BaseCreature_OnInit()
	{
		scriptedEntity.useNavigator = true;
		// Faction 1 is also the faction ApplyAoEEffect requires before applying its effect.
		targetFactionID = 1;

		projectileData = EGame.i.getDatabase().getTangible<ProjectileData>(F.Dx("Projectiles/PlasmaBlue"));
		scriptedEntity.mask = CollisionType.B;
		scriptedEntity.checkAgainst = CollisionType.Both;
		scriptedEntity.bounciness = 1.2f;
		scriptedEntity.minBounceVelocity = 0.1f;
		scriptedEntity.ignoreGravity = true;
		scriptedEntity.nav.mass = 5;
		// This cap applies until a state is entered; the wander and attack states overwrite it
		// with 5 and 10.
		scriptedEntity.nav.maxSpeed = 2.0f;

		if(gc.net.IsClient == false)
		{
			FSM.ChangeState(MassiveJellyWander.i);
		}
	}
	public override void BaseCreature_Update()
	{
		// The timer is reset only after the effect is applied, so pulses come at most once per
		// five-second interval.
		if(effectPulse.expired())
		{
			ApplyAoEEffect();
			effectPulse.reset();
		}


	}
	public override void BaseCreature_OnHateChange(IAggroTarget oldTarget, IAggroTarget newTarget)
	{
		if(newTarget != null)
		{
			PlaySound(F.Dx("Sounds/unpleasantaggro"), true);
		}
	}
	public void ApplyAoEEffect()
	{
		foreach(var target in GetAggroTargets())
		{
			if(target.target == null) continue;
			// Only targets within half the aggro range are affected, measured between the two
			// positions. For example, a range of 12 gives a 6-unit radius.
			if(Vector2.Distance(target.target.GetPosition(), scriptedEntity.GetPosition()) < CreatureData.aggroRange / 2.0f)
			{
				// The cast below needs both faction 1 and a non-null EoS entity, and even then
				// only players receive the effect.
				if(target.target.GetFactionID() == 1 && target.target.GetEoSEntity() != null)
				{
					EoSEntity entity = (EoSEntity)(target.target);
					if(entity.entityTypeID == EntityType.Player)
					{
						entity.ApplyEffect(aoeEffect, scriptedEntity);
					}
				}
			}
		}
	}
	public void Fire()
	{
		if(MostHated == null) return;
		Vector2 dir = new Vector2();
		Vector2 pos = new Vector2();
		Vector2 pos2 = new Vector2();
		// Muzzle points are offset from the body center, which is pos plus half the size. For
		// example, pos (10,4) and size (4,2) give (12,5).
		Vector2 bodyCenter = scriptedEntity.pos + (scriptedEntity.size / 2.0f);
		// The side is chosen from the target's x against the jelly's pos.x, not its center, and a
		// tie fires to the left.
		if(MostHated.GetPosition().x > scriptedEntity.pos.x)
		{
			dir = new Vector2(0.5f, 0.5f);
			pos = bodyCenter + new Vector2(0.875f, 0.125f);
			pos2 = bodyCenter + new Vector2(1.6875f, -0.0625f);
		}
		else
		{
			dir = new Vector2(-0.5f, 0.5f);
			pos = bodyCenter + new Vector2(-1.0f, 0.1875f);
			pos2 = bodyCenter + new Vector2(-2.125f, -0.0625f);
		}
		// Two shots from two muzzle points share the same direction. The blocks only scope each
		// config.
		{
			ProjectileConfig config = new ProjectileConfig() {
				position = pos,
				muzzleForward = dir,
				fireSpeed = 30.0f,
				maxLifeTime = 1.0f,
				brightness = 0.78f,
				lightRadius = 3.0f
			};
			FireProjectile(projectileData, config);
		}
		{
			ProjectileConfig config = new ProjectileConfig() {
				position = pos2,
				muzzleForward = dir,
				fireSpeed = 30.0f,
				maxLifeTime = 1.0f,
				brightness = 0.78f,
				lightRadius = 3.0f
			};
			FireProjectile(projectileData, config);
		}
	}
}
