using System;
using UnityEngine;

/// <summary>
/// Placeable marker that spawns one creature and keeps it alive while the marker is active. Only
/// the server spawns.
/// </summary>
[Factory("Placeables", "NPCSpawner")]
public class NPCSpawner : PlaceableScript
{
	private Creature creature;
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
			// A creature that is dead or at zero health is let go, so a new one can be spawned.
			if( creature._killed || creature.health == 0 )
			{
				creature = null;
			}
		}

		// A live creature stays the marker's own, kept from auto cleanup again.
		if( creature != null )
		{ creature.allowAutoCleanup = false; return; }

		string guid = string.Empty;
		string schemGUID = string.Empty;
		placeable.customData.get("creatureGUID", out guid);
		placeable.customData.get("schematicGUID", out schemGUID );
		if( guid == string.Empty )
		{
			Debug.Log("NPCSPawner missing creature GUID.");
			return;
		}

		// Once the linked schematic is in the overworld's global schematics, the marker removes
		// itself and spawns nothing more.
		if( schemGUID != string.Empty )
		{
			SchematicData sd = EGame.i.getDatabase().getTangible<SchematicData>(schemGUID);
			if( sd != null && EGame.i.getOverworld().globalSchematics.Contains(sd) )
			{
				placeable.world.placeableLayer.DelayedRemovedPlaceable(placeable);
				return;
			}
		}

		creature = EGame.i.getCreatureFactory().Create( EGame.i.getDatabase().getTangible<CreatureData>(guid), placeable.world, placeable.Middle.x, placeable.Middle.y, true );
		if( creature == null )
		{
			Debug.Log("NPCSpawner couldn't spawn creature with GUID " + guid);
			return;
		}

		// The creature is kept from auto cleanup while the marker owns it. Sleep, Deactivate and
		// Removed allow cleanup again.
		creature.allowAutoCleanup = false;
	}

	public override void OnDungeonPlayerEnter (PlayerEntity player)
	{
		EdgeAlternateWorld w = placeable.world as EdgeAlternateWorld;
		if( w == null )
		{ return; }

		if( w.dungeonID == 0 )
		{ return; }
		Dungeon d = EGame.i.getOverworld().dungeonManager.GetDungeon(w.dungeonID);
		if( d == null )
		{ return; }

		// Entity type 2 is treated as a player already in the world. In that case the entering
		// player does not trigger a spawn.
		for( int i = 0; i < placeable.world.entities.Count; i++ )
		{
			if( placeable.world.entities[i] == null )
			{ continue; }

			if( placeable.world.entities[i].entityTypeID == 2 )
			{
				// player already here.
				return;
			}
		}

		Spawn ();
	}

	public override void OnVisibleUpdate()
	{
		placeable.currentAnimation = EGame.i.getLocalPlayer().debugViewMode ? placeable.animations["redX"] : null;
	}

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
