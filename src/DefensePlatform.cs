/*
 * Controls a creature spawned by DefenseRift. On the server, init reads up to three wave
 * definitions, each a creature GUID and a count, from custom data. A player's activation starts
 * the rift's timed phase, and update then counts down and spawns the waves in order up to Finale.
 * The platform follows its activator while that player stays within the rift's range of the
 * starting position, and otherwise returns home. The rift field must be set before activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using f=CleverLocalize.Lookup;

[Factory( "Creatures", "DefensePlatform" )]
public class DefensePlatform : BaseCreature
{	
	/// <summary>
	/// Set by DefenseRift.OnCreate right after creation; Start, SpawnWave and the follow range all
	/// read it.
	/// </summary>
	public Rift rift;

	// used for spawning creatures
	
	private float waveTime;
	/// <summary>
	/// The first wave comes after 10 whatever waveTime is; later waves come every waveTime.
	/// </summary>
	private float timeTillWave;
	private bool active;
	private bool wasMurdered;
	private CreatureWaveTime currentWave;
	private CreatureData creatureData;



	private Vector2 startingPos;

	private PlayerEntity followTarget;

	/// <summary>
	/// A slot stays null if its GUID or count is missing; on clients every slot stays null.
	/// </summary>
	private CreatureWave[] waves = new CreatureWave[3];
	/// <summary>
	/// Collects every creature spawned across all waves; SpawnWave returns this whole list, not
	/// just the new wave.
	/// </summary>
	private List<Creature> creatures = new List<Creature>();
	
	//DefenseRift control setup
	public override void init()
	{
		base.init();
		creatureData 						= (CreatureData)this.scriptedEntity.data;
		
		// setup platform
		scriptedEntity.size 				= new Vector2( 3, 5 );
		// The offset is minus half of the 3 by 5 size.
		scriptedEntity.offset				= new Vector2( -1.5f, -2.5f );
		scriptedEntity.maxHealth            = creatureData.Health;
		scriptedEntity.health 				= scriptedEntity.maxHealth;
		scriptedEntity.collides				= Collides.Fixed;
		scriptedEntity.ignoreTerrain 		= false;
		
		
		(scriptedEntity as Creature).allowKnockback                = false;
		(scriptedEntity as Creature).allowAutoCleanup              = false;
		scriptedEntity.mask				= CollisionType.A;
		// Faction 1 is the one DefenceMech's stomp spares; update reasserts it every frame.
		scriptedEntity.factionID            = 1;

		// waveTime defaults to 10 when the key is missing.
		creatureData.customData.getFloat(f.S.A.get( "1241A879" ), out waveTime, 10);

		timeTillWave = 10;


		// precalculate me some spawns


		
		if( !gc.net.IsClient )
		{
			for (var i = 0; i < waves.Length; i++)
			{
				string creatureGUID = string.Empty;
				int count = 0;
				// Keys get the slot number 1 to 3 appended, and both reads must succeed for the
				// slot to be filled.
				if(creatureData.customData.getString(f.S.A.get( "B874F5F7" )+(i+1), out creatureGUID, string.Empty) &&
					creatureData.customData.getInt(f.S.A.get( "BAA83724" )+(i+1), out count, 0))
				{
					waves[i] = new CreatureWave();
					waves[i].creatureData = EGame.i.getDatabase().getTangible<CreatureData>( creatureGUID );
					waves[i].amount = count;
				}
			}
		}

		startingPos  = scriptedEntity.pos;
		
	}
	
	public override void OnActivated( PlayerEntity activator )
	{
		// Activation is handled only on the server.
		if( gc.net.IsClient ) return;

		// The first activator becomes the follow target; a later activator replaces it only after
		// it has been dropped.
		if( followTarget == null )
		{
			followTarget = activator;
		}

		// already our thing
		if( this.active ) return;
		// gogo
		this.active = true;

		// active is never cleared in this class, so Start and the rift callback run at most once.
		this.Start();
		((DefenseRift)rift.Script).OnPlatformActivated( activator );
	}
	
	private void Start()
	{
		this.active         = true;
		// Rift time is 4.5 wave intervals; waveTime 10 gives 45.
		this.rift.SetTimeLeft( this.waveTime * 4.5f );
		this.rift.SetPhase( 2 );
		this.rift.ShowCircle = true;
		this.rift.winOnTimeOut = true;
	}

	public override void update()
	{
		scriptedEntity.factionID = 1;
		targetFactionID = 2;
		base.update();
		
		if( this.active == false ) return;

		timeTillWave -= Time.deltaTime;

		// When the countdown passes zero, the current wave spawns and the countdown restarts.
		// After Finale the countdown becomes 1000000 and currentWave stays at Finale.
		if( timeTillWave < 0 )
		{
			this.SpawnWave( this.currentWave );
			timeTillWave = this.waveTime;
			if(this.currentWave == CreatureWaveTime.Finale)
			{
				timeTillWave = 1000000;
			}
			else
				this.currentWave = (CreatureWaveTime)((int)this.currentWave+1);
		}

		Vector2 diff = new Vector2();
		// With no target, terrain is ignored and the platform flies home at speed 5, stopping once
		// within 5 of the start.
		if( followTarget == null )
		{
			this.scriptedEntity.ignoreTerrain       = true;
			if( Vector2.Distance( scriptedEntity.pos, startingPos ) > 5 )
			{
				diff = startingPos - scriptedEntity.pos;
				scriptedEntity.vel = diff.normalized * 5;
			}
			else
				scriptedEntity.vel = Vector2.zero;
		}
		else if( Vector2.Distance( followTarget.pos, startingPos ) > this.rift.Range )
		{
			// The target is dropped by its distance from home, not from the platform.
			followTarget = null;
		}
		else
		{
			this.scriptedEntity.ignoreTerrain		= false;
			// Follows at speed 5 while more than 10 away, and holds still once closer.
			if( Vector2.Distance( followTarget.pos, scriptedEntity.pos ) > 10 )
			{
				diff = followTarget.pos - scriptedEntity.pos;
				scriptedEntity.vel = diff.normalized * 5;
			}
			else
				scriptedEntity.vel = Vector2.zero;
		}

	
	}

	public override void murdered(Entity murderer)
	{
		// Only records the flag; onKill picks the death animation from it.
		wasMurdered = true;
	}


	public override void onKill()
	{
		if(this.wasMurdered)
			deathEffect = new AnimationEffect(scriptedEntity.pos.x, scriptedEntity.pos.y, f.S.A.get( "A7146073" )+creatureData.sprite+f.S.A.get( "BFFA5198" ), 160, 192, (0.17f / 2.0f), new int[9] { 0,1,2,3,4,5,6,7,8 }, false);
		else
			deathEffect = new AnimationEffect(scriptedEntity.pos.x, scriptedEntity.pos.y, f.S.A.get( "A7146073" )+creatureData.sprite+f.S.A.get( "184E1F7E" ), 160, 192, (0.17f / 2.0f), new int[9] { 0,1,2,3,4,5,6,7,8 }, false);

		
		base.onKill();
	}
	
	/// <summary>
	/// Spawns a wave at most once. A null slot, an already spawned slot or a missing creature type
	/// returns null, and spawned is set before the creature check, so an empty slot is used up too.
	/// Each creature spawns near the platform and gets 25 hate toward it; failed spawns are
	/// skipped.
	/// </summary>
	public List<Creature> SpawnWave( CreatureWaveTime wave )
	{
		if (waves[(int)wave] == null) return null;
		if (waves[(int)wave].spawned) return null;

		waves[(int)wave].spawned = true;

		if (waves[(int)wave].creatureData == null) return null;

		for (var i = 0; i < waves[(int)wave].amount; i++)
		{
			Creature c = this.rift.SafeSpawn(waves[(int)wave].creatureData.guid, 10, 20, this.scriptedEntity.pos.x, this.scriptedEntity.pos.y);
			if( c != null )
			{
				((BaseCreature)c.script).AddHate(scriptedEntity, 25);
				creatures.Add(c);
			}
		}

		return this.creatures;
	}
}
