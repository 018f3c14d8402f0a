/*
 * On activation, targets the healthiest hostile living creature within 30 of the owner's target
 * position, skipping any creature closer than 10 to the pet. The pet flies to a spot 2 to one side
 * of the creature's centre and flickers a point light once it is near. A killed target or a 5
 * timeout returns the pet to idle, which removes the light, as does onKill. If nothing qualifies,
 * the state stays Searching and the search repeats on every frame.
 */
using UnityEngine;

[Factory("Holopets","LightEnemies")]
public class	HolopetLightEnemies : ScriptedEntityBehaviour
{
	private enum	LightState
	{
		Idle,
		Searching,
		Burning,
	};
	
	private Holopet pet;
	private LightState currentState;
	private Entity[] nearTargets;
	private Creature currentTarget;
	
	private Timer failsafeTimer = new Timer(5.0);
	private DynamicPointLight light = null;
	
	public override void init()
	{
		pet = (Holopet)scriptedEntity;
		
		currentState = LightState.Idle;
		
		nearTargets = new Entity[50];
	}
	
	public override void update()
	{
		switch (currentState)
		{
			case LightState.Idle:
				pet.AutoMove = true;
				pet.ignoreTerrain = true;
				pet.vel = Vector2.zero;
				if (light!=null)
				{
					pet.EOSWorld.nLighting.RemoveLightSource(light);
					light = null;
				}
			break;
			case LightState.Searching:
				pet.currentWorld.getEntitiesInRange( pet.owner.GetTargetPosition(), 30f, null, ref nearTargets);
				
				// Using a strict greater-than means that when creatures tie on health, the first
				// one found is kept.
				int highestHealth = 0;
				currentTarget = null;
				
				for (int i = 0; i < nearTargets.Length; i++)
				{
					if (nearTargets[i]==null)
					{
						break;
					}
					
					if (nearTargets[i]._killed)
					{
						continue;
					}
					if (nearTargets[i].health == 0)
					{
						continue;
					}
					if (nearTargets[i].entityTypeID != EntityType.Creature)
					{
						continue;
					}
					if (nearTargets[i].factionID == pet.owner.factionID)
					{
						continue;
					}
					
					if (Vector2.Distance(nearTargets[i].pos, pet.pos) < 10.0f)
					{
						continue;
					}
					
					if (nearTargets[i].health > highestHealth)
					{
						highestHealth = nearTargets[i].health ;
						currentTarget = ((Creature)nearTargets[i]);
					}
				}
				
				failsafeTimer.reset();
				
				if (currentTarget != null)
				{
					currentState = LightState.Burning;
				}
			break;
			case LightState.Burning:
				if (currentTarget == null)
				{
					currentState = LightState.Idle;
				}
				else
				if (currentTarget._killed)
				{
					currentState = LightState.Idle;
				}
				else
				if (failsafeTimer.expired())
				{
					currentState = LightState.Idle;
				}
				else
				{
					pet.AutoMove = false;
					pet.ignoreTerrain = true;
					
					Vector2 burnSpot = currentTarget.pos + currentTarget.size /2;
					if (currentTarget.currentAnim.flipX)
					{
						// The side depends on the target's flipX: the spot moves +2 in x when it
						// is set and -2 otherwise.
						burnSpot.x +=2;
					}
					else
					{
						burnSpot.x -=2;
					}
					pet.vel = (burnSpot - pet.pos).normalized * 10;
					
					if (Vector2.Distance(pet.pos, burnSpot) < 5.0f)
					{
						if (light == null)
						{
							// The light is created on the first frame within 5 of the spot, then
							// moved and flickered on later frames.
							light = pet.EOSWorld.nLighting.CreatePointLight(pet.pos,5,1);
						}
						else
						{
							light.Position = pet.pos;
							
							// PingPong of time×10 repeats every 0.2 and is above 0.7 for 30% of
							// each cycle, which gives a short on-blink.
							if ( Mathf.PingPong((float)gc.system.Time * 10f,1) > 0.7 )
							{
								light.brightness = 1;
							}
							else
							{
								light.brightness = 0;
							}
						}
					}
					
				}
			break;
		}
	}
	
	
	public override void onKill()
	{
		if (light != null)
		{
			pet.EOSWorld.nLighting.RemoveLightSource(light);
			light = null;
		}
	}
	
	public override void OnActivated(PlayerEntity activator)
	{
		if (currentState == LightState.Idle)
		{
			currentState = LightState.Searching;
		}
	}
}
