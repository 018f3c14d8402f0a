/*
 * Every 0.2, checks whether a player owner is holding the left trigger with a pick tool aimed at a
 * tile within petRange of the pet. If so, it sets isMining and, on the local player's machine,
 * damages that tile with heat. The draw method reads isMining to show a laser from the pet's
 * facing side to the tile, and hides the laser otherwise. The update method only sets the state
 * and draw only renders it.
 */
using UnityEngine;

[Factory("Holopets","MiningHelper")]
public class HolopetMiningHelper : ScriptedEntityBehaviour
{
	private Holopet pet;
	private Laser laser;
	private	bool isMining = false;
	
	private	Timer miningTimer = new Timer(0.2);
	
	private Point currentTarget = new Point();
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
		
	}
	
	public override void update()
	{
		// Between ticks isMining keeps its last value, so the laser stays on or off until the next
		// tick.
		if (!miningTimer.expired())
		{
			return;
		}
		
		isMining = false;
		
		miningTimer.reset();
		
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
		if (tool.data.behaviour != "ToolPick")
		{
			return;
		}
		
		bool foreground = ((ToolPick)tool).GetForegroundMode();
		
		currentTarget = ((ToolPick)tool).GetTargetPoint( );
		
		// A target point of (0,0) means the pick has no target.
		if ((currentTarget.x == 0) && (currentTarget.y == 0))
		{
			return;
		}
		
		float petRange = pet.holopetData.GetCustomFloat("petRange");
		int petDamage = pet.holopetData.GetCustomInt("petDamage");
		
		if (Vector2.Distance(pet.pos, new Vector2(currentTarget.x,currentTarget.y)) > petRange )
		{
			return;
		}
		
		isMining = true;
		
		// Tiles locked by predefined events are not damaged, but isMining stays true, so the laser
		// still shows.
		if ((pet.owner == EGame.i.getLocalPlayer())&& !pet.EOSWorld.IsPredefinedEventLocked(currentTarget.x, currentTarget.y))
		{
			
			// Background mode passes !foreground as the last argument; the damage amount comes
			// from petDamage.
			pet.EOSWorld.DoDamageTile(foreground, TileDamageType.Heat, true, petDamage, currentTarget.x, currentTarget.y, true, !foreground);
		}
		
	}
	
	public override void onKill()
	{
		if (laser != null)
		{
			Laser.Remove( laser);
		}
	}
	
	public override void draw()
	{
		base.draw();
		
		if (isMining)
		{
			if (laser == null)
			{
				// One draw only creates the laser; it is placed and shown from the next draw on.
				laser = pet.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("LaserPet"));
			}
			else
			{
				Vector2 position = pet.pos;
				if (!pet.currentAnim.flipX)
				{
					// When not flipped, the beam starts at the pet's right edge.
					position.x += scriptedEntity.size.x;
				}
				
				laser.SetPosition(position.x, position.y, currentTarget.x + 0.5f, currentTarget.y + 0.5f);
				laser.SetVisible(true);
			}
		}
		else
		{
			if (laser != null)
			{
				laser.SetVisible(false);
			}
		}	
	}
	
}
