/*
 * Keeps one creature alive at its placeable, spawned from the creatureGUID in the placeable's
 * customData. It spawns on wake while active, on predefined event activation and when a player
 * enters a dungeon world with no player in it. Clients never spawn. While owned, the creature is
 * kept from auto cleanup; sleep, removal or deactivation release it, and deallocation kills it.
 */
using System;
using UnityEngine;

[Factory("Placeables", "NPCSpawner")]
public class NPCSpawner : PlaceableScript
{
	/// <summary>
	/// The creature this spawner owns; dropped once it is killed or at zero health, so the next
	/// spawn makes a new one.
	/// </summary>
	private Creature creature;
	/// <summary>
	/// Cleared by event deactivation; Wake spawns only while it is set.
	/// </summary>
	public bool active = true;

	public NPCSpawner()
	{
		
	}

	public override void OnPredefinedEventActivate(PredefinedEvent evt)
	{
		active = true;
		Spawn();
	}

	public override void OnPredefinedEventDeactivate(PredefinedEvent evt)
	{
		base.OnPredefinedEventDeactivate(evt);
		
		active = false;
		
		if( creature != null )
		{ creature.allowAutoCleanup = true; }
	}

	public override void Wake(float sleepLength)
	{
		if( active )
		{ Spawn(); }
	}

	public override void Sleep()
	{
		if( creature != null )
		{ creature.allowAutoCleanup = true; }
	}

	private void Spawn()
	{
		if( gc.net.IsClient )
		{ return; }

		if( creature != null )
		{
			if( creature._killed || creature.health == 0 )
			{
				creature = null;
			}
		}

		// A live creature stays the marker's own, kept from auto cleanup again.
		if( creature != null )
		{ creature.allowAutoCleanup = false; return; }

		string creatureGUID = string.Empty;
		string schematicGUID = string.Empty;
		placeable.customData.get("creatureGUID", out creatureGUID);
		placeable.customData.get("schematicGUID", out schematicGUID );
		if( creatureGUID == string.Empty )
		{
			Debug.Log("NPCSPawner missing creature GUID.");
			return;
		}

		// If the overworld's globalSchematics already holds this schematic, the spawner placeable
		// is removed after a delay instead of spawning.
		if( schematicGUID != string.Empty )
		{
			SchematicData schematic = EGame.i.getDatabase().getTangible<SchematicData>(schematicGUID);
			if( schematic != null && EGame.i.getOverworld().globalSchematics.Contains(schematic) )
			{
				placeable.world.placeableLayer.DelayedRemovedPlaceable(placeable);
				return;
			}
		}

		// Spawned at the placeable's middle, in the placeable's own world.
		creature = EGame.i.getCreatureFactory().Create( EGame.i.getDatabase().getTangible<CreatureData>(creatureGUID), placeable.world, placeable.Middle.x, placeable.Middle.y, true );
		if( creature == null )
		{
			Debug.Log("NPCSpawner couldn't spawn creature with GUID " + creatureGUID);
			return;
		}

		creature.allowAutoCleanup = false;
	}

	public override void OnDungeonPlayerEnter (PlayerEntity player)
	{
		EdgeAlternateWorld world = placeable.world as EdgeAlternateWorld;
		if( world == null )
		{ return; }

		// Only a nonzero dungeonID that the dungeon manager knows leads to a spawn.
		if( world.dungeonID == 0 )
		{ return; }
		Dungeon dungeon = EGame.i.getOverworld().dungeonManager.GetDungeon(world.dungeonID);
		if( dungeon == null )
		{ return; }

		// A player already in the world keeps the entering player from triggering a spawn.
		for( int i = 0; i < placeable.world.entities.Count; i++ )
		{
			if( placeable.world.entities[i] == null )
			{ continue; }

			if( placeable.world.entities[i].entityTypeID == EntityType.Player )
			{
				// player already here.
				return;
			}
		}

		Spawn ();
	}

	public override void OnVisibleUpdate()
	{
		// The redX animation marks the spawner only in the local player's debug view; otherwise no
		// animation is set.
		placeable.currentAnimation = EGame.i.getLocalPlayer().debugViewMode ? placeable.animations["redX"] : null;
	}

	/// <summary>
	/// Kills the creature outright, unlike Sleep and OnRemoved, which only let it be cleaned up.
	/// </summary>
	public override void OnDeallocated()
	{
		if( creature != null )
		{ creature.kill(); }
	}

	public override void OnRemoved()
	{
		if( creature != null )
		{ creature.allowAutoCleanup = true; }
	}
}
