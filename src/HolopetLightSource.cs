/*
 * Keeps a coloured point light on the pet, created on the first update that has a world and moved
 * with the pet afterwards. Activation runs one action picked by the "ActivateBehavior" custom int:
 * a ring of hostile flames, aggro of nearby creatures onto the owner with a flashing light, a fan
 * of cool flames that settle where they hit terrain, or a beam light toggled on and off ahead of
 * the pet. Behaviour 4 also makes the point light smaller and dimmer. onKill removes both lights.
 */
using UnityEngine;

[Factory("Holopets","LightSource")]
public class HolopetLightSource : ScriptedEntityBehaviour
{
	private float DeltaFrame;
	private Holopet pet;
	private int activateBehavior=0;
	private DynamicLight lightSource;
	/// <summary>
	/// This is the animation frame given to each successive hostile flame. It cycles from 0 to 14
	/// and carries over between activations.
	/// </summary>
	private int nextFrame = 0;
	private DynamicBeamLight beamLight;
	private Vector2 beamDirection = Vector2.zero;
	private Vector2 beamDirectionR = Vector2.right;
	private Vector2 beamDirectionL = Vector2.right*-1;
	/// <summary>
	/// While this timer runs, the brightness follows PingPong of time between 0 and 1; after it
	/// expires the brightness stays at 1. Behaviour 2 restarts it.
	/// </summary>
	private Timer flashTimer = new Timer(5.0);
	private Color lightColor = Color.white;
	
	public override void init()
	{
		System.Random rand = new System.Random();
		DeltaFrame = rand.Range( 15f, 20f );
		
		pet = (Holopet)scriptedEntity;
	}
	
	public override void update()
	{
		if (pet.EOSWorld != null)
		{
			if (lightSource == null)
			{
				activateBehavior = pet.holopetData.GetCustomInt("ActivateBehavior");
				if (activateBehavior == 4)
				{
					lightSource = pet.EOSWorld.nLighting.CreatePointLight(pet.pos, 3, 0.25f);
				}
				else
				{
					lightSource = pet.EOSWorld.nLighting.CreatePointLight(pet.pos, 5, 1);
				}
				
				string colorData = string.Empty;
				
				// LightColor holds six hex digits for red, green and blue; "FF8000" would give
				// (255,128,0). Without it the light stays white.
				pet.holopetData.customData.getString("LightColor",out colorData,string.Empty);
				if (colorData != string.Empty)
				{
					byte r = byte.Parse(colorData.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
					byte g = byte.Parse(colorData.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
					byte b = byte.Parse(colorData.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
					
					lightColor = new Color32(r,g,b,255);
				}
				
				lightSource.color = lightColor;
			}
			else
			{
				// The frame that creates the light does not move it; following the pet starts on
				// the next update.
				lightSource.Position = pet.pos;
				
				if (!flashTimer.expired())
				{
					lightSource.brightness  = Mathf.PingPong((float)gc.system.Time , 1f);
				}
				else
				{
					lightSource.brightness  = 1.0f;
				}
			}
			
			if (beamLight != null)
			{
				// The beam starts at the pet and ends 10 ahead in the direction it faces, which is
				// left when flipX is set.
				Vector2 beamEnd = pet.pos;
				beamLight.Position = beamEnd;
				
				if (pet.currentAnim.flipX)
				{
					beamEnd.x -= 10;
				}
				else
				{
					beamEnd.x += 10;	
				}
				beamLight.end = beamEnd;
			}
		}
		
		base.update();
	}
	
	public override void onKill()
	{
		if (lightSource!=null)
		{
			lightSource.Remove();
		}
		lightSource = null;	
		
		if (beamLight!=null)
		{
			beamLight.Remove();
		}
		
		beamLight = null;
		
		base.onKill();
	}
	
	public override void OnActivated(PlayerEntity activator)
	{
		// The behaviour is read again here, so activation works even before the first update has
		// created the light.
		activateBehavior = pet.holopetData.GetCustomInt("ActivateBehavior");
		
		ScriptedEntitySettings scriptedEntitySettings = new ScriptedEntitySettings();
		switch(activateBehavior)
		{
			case 1:
				//spew hostile flames around the pet
				
				Vector2 direction = new Vector2(0,1);
				
				ProjectileData projectileData = EGame.i.getDatabase().getTangible<ProjectileData>("Projectile-HostileFlame");
				nProjectileConfiguration projectileConfig = new nProjectileConfiguration();
				
				projectileConfig.spriteSheet = projectileData.sprite;
				projectileConfig.animFrames = projectileData.animFrames;
				projectileConfig.size = projectileData.colliderSize;
				projectileConfig.knockBackStrength = 0;
				projectileConfig.impactSprite = projectileData.impactFX;
				projectileConfig.impactFrameCount = projectileData.impactFrames;					
				projectileConfig.impactFps = 0.05f;	
				projectileConfig.impactSound = projectileData.impactSound;
				projectileConfig.impactSpritePixelSize = projectileData.baseImpactSize;
				projectileConfig.inheritOwnerVelocity = projectileData.inheritOwnerVelocity;
				
				
				projectileConfig.lightBrightness = 1;
				projectileConfig.lightRadius = 5;
				
				// Nine flames turned 40 degrees apart cover the full circle, from 40 degrees off
				// straight up round to straight up.
				for (int i=0;i<9;i++)
				{
					direction = Quaternion.Euler(0,0,40) * direction;
					
					nProjectile projectile = nProjectile.CreateProjectile(pet.pos, direction * 5, 4, scriptedEntity, projectileConfig, scriptedEntity.EOSWorld);
					projectile.factionID = pet.owner.factionID;
		
					projectile.size = Vector2.zero;
					
					projectile.ignoreTerrain = true;
					
					
					//keep animations synced up for this
					projectile.currentAnim.gotoFrame(nextFrame++);
					// Pausing holds each flame on the frame it was assigned.
					projectile.currentAnim.timer.pause();
					
					if (nextFrame > 14)
					{
						nextFrame = 0;
					}
				}
				break;
				
			case 2:	//aggro nearby creatures onto the owner
				
				flashTimer.reset();
				
				// At most 25 entities within 30 of the pet are considered.
				Entity[] nearEntities = new Entity[25];
				pet.currentWorld.getEntitiesInRange( pet.pos, 30f, null, ref nearEntities);
				
				for (int i = 0; i < nearEntities.Length; i++)
				{
					if (nearEntities[i] == null)
					{
						break;
					}
					
					if (nearEntities[i].entityTypeID != EntityType.Creature)
					{
						continue;
					}
					
					Creature target = (Creature)nearEntities[i];
					
					if (target == null)
					{
						continue;
					}
					
					if (target.script == null)
					{
						continue;
					}
					
					// Docile creatures are skipped; each other creature with a script gains 10
					// hate toward the owner.
					if (((CreatureData)target.data).docile)
					{	
						continue;	
					}
					
					var entityScript = (BaseCreature)target.script;
					entityScript.AddHate(pet.owner, 10);
				}
				
				break;
			
			case 3:
				//spew cool flames around the pet
				
				direction = new Vector2(0,-1);
				
				projectileData = EGame.i.getDatabase().getTangible<ProjectileData>("Projectile-CoolFlame");
				projectileConfig = new nProjectileConfiguration();
				
				projectileConfig.spriteSheet = projectileData.sprite;
				projectileConfig.animFrames = projectileData.animFrames;
				projectileConfig.size = projectileData.colliderSize;
				projectileConfig.knockBackStrength = 0;
				projectileConfig.impactSprite = projectileData.impactFX;
				projectileConfig.impactFrameCount = projectileData.impactFrames;					
				projectileConfig.impactFps = 0.05f;	
				projectileConfig.impactSound = projectileData.impactSound;
				projectileConfig.impactSpritePixelSize = projectileData.baseImpactSize;
				projectileConfig.inheritOwnerVelocity = projectileData.inheritOwnerVelocity;
				
				
				projectileConfig.lightBrightness = 1;
				projectileConfig.lightRadius = 5;
				
				projectileConfig.destroyOnTerrainCollide = false;
				
				
				
				// Five flames start from straight down and turn 36 degrees each, sweeping up the
				// right side (or the left when flipX is set) and ending straight up.
				for (int i=0;i<5;i++)
				{
					if (scriptedEntity.currentAnim.flipX)
					{
						direction = Quaternion.Euler(0,0,-36) * direction;
					}
					else
					{
						direction = Quaternion.Euler(0,0,36) * direction;
					}
					nProjectile projectile = nProjectile.CreateProjectile(pet.pos, direction * 25, 5, scriptedEntity, projectileConfig, scriptedEntity.EOSWorld);
					projectile.factionID = pet.owner.factionID;
		
					projectile.size = Vector2.zero;
					
					// Unlike the hostile ring, these flames collide with terrain and fall under
					// gravity.
					projectile.ignoreTerrain = false;
					projectile.ignoreGravity = false;
					projectile.gravityFactor = 1.0f;
						
					
					// Each flame reports its events to OnCoolFlameEvent, which parks it when it
					// touches terrain.
					projectile.onProjectileEvent += OnCoolFlameEvent;	
				}
				break;
					
			case 4:
				// Behaviour 4 toggles the beam: one activation creates it and the next removes it.
				if (beamLight == null)
				{
					beamLight = pet.EOSWorld.nLighting.CreateBeamLight(pet.pos, pet.pos, 5, 1);
				}
				else
				{
					beamLight.Remove();
					beamLight = null;
				}
				break;
		}
	}
	
	public bool OnCoolFlameEvent(nProjectile projectile, ProjectileEvent evt)
	{
		// On terrain contact the flame stops, loses gravity and stays for a 30 life timer, and a
		// sound plays at its position. Every event returns true.
		if ( evt == ProjectileEvent.collideTerrain )
		{
			projectile.accel = Vector2.zero;
			projectile.vel = Vector2.zero;
			projectile.gravityFactor = 0f;
			
			projectile.expireLifeTimer.set(30.0);
			projectile.size = Vector2.zero;
			
			SoundData sound = EGame.i.getDatabase().getTangible<SoundData>("Sound-ff_horn");
			gc.system.sound.Play(sound, projectile.pos);
		}
		return true;
	}
	
}
