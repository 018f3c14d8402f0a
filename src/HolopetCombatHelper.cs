/*
 * Each frame, while a player owner holds the left trigger with a component-based tool active, aims
 * a laser from the pet toward the owner's target. The aim snaps to the first hostile living
 * creature on the owner's muzzle ray, and the beam is cut short where terrain blocks lasers. Every
 * 0.2, and only on the owner's local machine, the pet damages each hostile creature along its own
 * beam. The laser is hidden at the start of every update and shown again only when all checks
 * pass, and onKill removes it.
 */
using UnityEngine;

[FactoryAttribute("Holopets","CombatHelper")]
public class HolopetCombatHelper: ScriptedEntityBehaviour
{
	private Holopet pet;
	private Laser laser;
	private Timer attackTimer = new Timer(0.2);
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
		
	}
	
	public override void update()
	{
		if (laser != null)
		{
			// Hiding the beam first means every early return below leaves it invisible for this
			// frame.
			laser.SetVisible(false);
		}
		
		if (pet.EOSWorld == null)
		{
			return;
		}
		
		if (!pet.owner.LeftTriggerDown)
		{
			return;
		}
		
		if ( pet.owner.entityTypeID != EntityType.Player )
		{
			return;
		}
		Tool tool = pet.owner.Container.getActiveTool();
		
		if (tool == null)
		{
			return;
		}
		
		if (!(tool is ComponentBasedTool))
		{
			return;
		}
		
		Vector2 targetPos = pet.owner.GetTargetPosition();
		
		// A target position of exactly (0,0) is treated as no target.
		if ((targetPos.x == 0) && (targetPos.y == 0))
		{
			return;
		}
		
		float petRange = pet.holopetData.GetCustomFloat("petRange");
		int petDamage = pet.holopetData.GetCustomInt("petDamage");
		
		Vector2 dir = targetPos - pet.pos;
		
		// With no creature hit, the beam ends petRange along the line toward the owner's target:
		// pet at (0,0), target (3,4) and range 10 give (6,8).
		targetPos = pet.pos + dir.normalized * petRange;
		
		Vector2 firingPos = pet.owner.GetMuzzlePosition();
		Vector2 firingDir = pet.owner.GetMuzzleForward() * petRange;
		
		// Up to ten hits are kept, and both scans stop at the first null slot.
		Entity[] hits = new Entity[10];
		pet.EOSWorld.raycastEntities(firingPos.x,firingPos.y,firingDir.x,firingDir.y,null,ref hits);
		
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i] == null)
			{
				break;
			}
			
			if ( hits[i]._killed )
			{
				continue;
			}
			if ( hits[i].health == 0)
			{
				continue;
			}
			if ( hits[i].factionID == pet.owner.factionID)
			{
				continue;
			}
			if ( hits[i].entityTypeID != EntityType.Creature)
			{
				continue;
			}
			
			// A hit overrides the aim; dir then runs the full distance to that creature rather
			// than petRange.
			targetPos = hits[i].pos;
			dir = targetPos - pet.pos;
			break;
		}
		
		float rayCastHitDistance = 0;
		Point rayCastHitPos = new Point();
		if ( pet.EOSWorld.collisionMap.raycastTest(pet.pos.x,pet.pos.y,dir.x,dir.y,true, pet.EOSWorld.IsLaserWeaponBlocked,out rayCastHitDistance,out rayCastHitPos) )
		{
			// This shortens the beam to the terrain hit distance, so the damage ray and the drawn
			// laser both stop at the wall.
			dir = (targetPos-pet.pos).normalized * rayCastHitDistance;
			targetPos = pet.pos + dir;
		}
		
		// Damage is dealt only when the owner is the local player, and at most once per 0.2 timer
		// period.
		if ( (attackTimer.expired()) && (pet.owner == EGame.i.getLocalPlayer()) )
		{
			attackTimer.reset();
			
			pet.EOSWorld.raycastEntities(pet.pos.x,pet.pos.y,dir.x,dir.y,null,ref hits);
			
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i] == null)
				{
					break;
				}
			
				if ( hits[i]._killed )
				{
					continue;
				}
				if ( hits[i].health == 0)
				{
					continue;
				}
				if ( hits[i].factionID == pet.owner.factionID)
				{
					continue;
				}
				if ( hits[i].entityTypeID != EntityType.Creature)
				{
					continue;
				}
				
				Creature target = (Creature)hits[i];
				
				// Every qualifying creature along the pet's ray is damaged, not only the first
				// one.
				target.receiveDamage(DamageType.Kinetic, petDamage, pet.owner, DamageInfo.None, true);
			}
		}
		
		if (laser == null)
		{
			// The first frame that passes the checks only creates the laser; it is positioned and
			// shown from the next frame on.
			laser = pet.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("LaserPet"));
		}
		else
		{
			laser.SetPosition(pet.pos.x, pet.pos.y, targetPos.x + 0.5f, targetPos.y + 0.5f);
			laser.SetVisible(true);
		}
		
		
	}
	
	public override void onKill()
	{
		if (laser != null)
		{
			Laser.Remove( laser);
		}
	}
	
}
