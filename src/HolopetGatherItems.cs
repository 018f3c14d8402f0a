/*
 * Runs a state machine that fetches a dropped item to the owner. Activating the pet while it is
 * idle starts one search around the owner's target position. The pet flies to the first item
 * found, then carries it one unit below itself back to the owner's centre. A missing, killed or
 * terrain-ignoring item, or a 5 timeout on the way out, sends the pet back to idle, where it
 * follows the owner again.
 */
using UnityEngine;

[Factory("Holopets","GatherItems")]
public class	HolopetGatherItems : ScriptedEntityBehaviour
{
	private enum	GatherState
	{
		Idle,
		Searching,
		Gathering,
		Dropping
	};
	
	private Holopet pet;
	private GatherState currentState;
	private Entity[] nearItems;
	private WorldItem pickingUp;
	
	/// <summary>
	/// The timer is reset on each search, and only Gathering checks it, so carrying back has no
	/// timeout.
	/// </summary>
	private Timer failsafeTimer = new Timer(5d);
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
		currentState = GatherState.Idle;
		
		// This buffer is filled by getEntitiesInRange, and scans stop at its first null slot.
		nearItems = new Entity[25];
	
	}
	
	public override void update()
	{
		switch (currentState)
		{
			case GatherState.Idle:
				pet.AutoMove = true;
				pet.ignoreTerrain = true;
				pet.vel = Vector2.zero;
			break;
			case GatherState.Searching:
				pet.currentWorld.getEntitiesInRange( pet.owner.GetTargetPosition(), 3f, null, ref nearItems);
				pickingUp = null;
				
				for (int i = 0; i < nearItems.Length; i++)
				{
					if (nearItems[i]==null)
					{
						break;
					}
					
					if (nearItems[i].entityTypeID == EntityType.Item)
					{
						pickingUp = (WorldItem)nearItems[i];
						break;
					}
				}
				
				failsafeTimer.reset();
				
				if (pickingUp != null)
				{
					currentState = GatherState.Gathering;
				}
				else
				{
					currentState = GatherState.Idle;
				}
			break;
			case GatherState.Gathering:
				if (pickingUp == null)
				{
					currentState = GatherState.Idle;
				}
				else
				if (pickingUp._killed)
				{
					currentState = GatherState.Idle;
				}
				else
				if (pickingUp.ignoreTerrain)
				{
					// The Dropping state uses the same ignoreTerrain test to abandon the item.
					currentState = GatherState.Idle;
				}
				else
				if (failsafeTimer.expired())
				{
					currentState = GatherState.Idle;
				}
				else
				{
					pet.AutoMove = false;
					pet.ignoreTerrain = true;
					
					
					// A normalized direction times 15 gives the same speed whatever the distance.
					pet.vel = (pickingUp.pos - pet.pos).normalized * 15f;
					
					if (Vector2.Distance( pet.pos, pickingUp.pos) < 1.0f)
					{
						currentState = GatherState.Dropping;
					}	
				}
			break;
			case GatherState.Dropping:
				if (pickingUp == null)
				{
					currentState = GatherState.Idle;
				}
				else
				if (pickingUp._killed)
				{
					currentState = GatherState.Idle;
				}
				else
				if (pickingUp.ignoreTerrain)
				{
					currentState = GatherState.Idle;
				}
				else
				if (Vector2.Distance( pet.pos, pet.owner.pos+pet.owner.size/2) < 1.0f)
				{
					currentState = GatherState.Idle;
				}
				else
				{
					pet.ignoreTerrain = true;
					
					pet.vel = (pet.owner.pos+pet.owner.size/2 - pet.pos).normalized * 15f;
					
					// The item is repositioned every frame rather than attached, so it stays
					// wherever the last frame put it.
					pickingUp.pos = pet.pos + new Vector2(0,-1f);
				}
			break;
		}		
	}
	
	
	public override void OnActivated(PlayerEntity activator)
	{
		if (currentState == GatherState.Idle)
		{
			currentState = GatherState.Searching;
		}
	}
}
