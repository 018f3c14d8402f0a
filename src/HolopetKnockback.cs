/*
 * For 10 after each activation, the pet dives at a hostile living creature near its owner and
 * knocks it away on contact, with the knockback applied only off the client. At all other times it
 * follows the owner.
 */
using UnityEngine;

[Factory("Holopets","Knockback")]
public class HolopetKnockback : ScriptedEntityBehaviour
{
	private Holopet pet;
	private Creature currentTarget;
	
	/// <summary>
	/// Runs 10 seconds from each activation; init expires it, so the pet stays passive until it is
	/// first activated.
	/// </summary>
	private Timer activeTimer = new Timer(10.0);
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
		activeTimer.forceDone();
		
		pet.maxVel.x = 10.0f;
		pet.maxVel.y = 10.0f;
	}
	
	public override void update()
	{
		
		if (activeTimer.expired())
		{
			pet.AutoMove = true;
			pet.vel = Vector2.zero;
			currentTarget = null;
			return;
		}
		
		if (currentTarget == null)
		{
			// There is no break after a match, so the last qualifying entry in the owner's
			// nearEntities wins.
			for (int i = 0; i < pet.owner.nearEntities.Length; i++)
			{
				if (pet.owner.nearEntities[i] == null)
				{
					break;
				}
				
				if (pet.owner.nearEntities[i]._killed)
				{
					continue;
				}
				if (pet.owner.nearEntities[i].health == 0)
				{
					continue;
				}
				if (pet.owner.nearEntities[i].factionID == pet.owner.factionID )
				{
					continue;
				}
				if (pet.owner.nearEntities[i].entityTypeID != EntityType.Creature)
				{
					continue;
				}
				
				currentTarget = (Creature)pet.owner.nearEntities[i];
				
			}
		}
		
		if (currentTarget != null)
		{
			// A target more than 10 from the owner is dropped, and a new one is chosen on the next
			// frame.
			if (Vector2.Distance(currentTarget.pos, pet.owner.pos) > 10.0f)
			{
				currentTarget = null;
				return;
			}
			
			pet.AutoMove = false;
			// Velocity is 100 times the offset, so the pet's speed grows with the distance to the
			// target.
			pet.vel = (currentTarget.pos - pet.pos) * 100.0f;
			
			if (!gc.net.IsClient)
			{
				if (Vector2.Distance(currentTarget.pos,pet.pos) < 1.5f)
				{
					// The knockback is the chase velocity times 100; a positive y component is
					// negated when the target is standing.
					Vector2 finalKnockbackAccel = pet.vel * 100.0f;
					
					if ((currentTarget.standing)&&(finalKnockbackAccel.y >0))
					{
						finalKnockbackAccel.y *= -1.0f;
					}
					
					currentTarget.Knockback(0.75f,finalKnockbackAccel);
					// Clearing the target lets the next frame pick again, so one activation can
					// knock away several creatures.
					currentTarget = null;
				}
			}
			
		}
		else
		{
			pet.AutoMove = true;
			pet.vel = Vector2.zero;
		}
	}
	
	public override void OnActivated(PlayerEntity activator)
	{
		activeTimer.reset();
		
		
	}
}
