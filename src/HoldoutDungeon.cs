/*
 * Runs a holdout dungeon. The first room is reset each time it is entered, and an Interact message
 * there spawns vehicles, closes the entry gate and starts timed waves. Update then drives the
 * cached spawners on each wave tick until one wave produces no creature. After that, the exit gate
 * opens once no living creature is left in the first room. Entering room 2 arms a timer after
 * which a boss appears at the BossSpawn placeable, and its death also opens the exit gate of the
 * world it died in. Wave state, cached placeables and the boss live in fields shared by these
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

[Factory("Dungeons", "HoldoutDungeon")]
public class HoldoutDungeon : DungeonScript
{
	bool holdoutStarted;
	bool holdoutOver;

	/// <summary>
	/// Interval between waves. CollectRules overwrites it with the world's WaveTick value when the
	/// holdout starts.
	/// </summary>
	Timer waveTick = new Timer(30);
	List<DungeonVehicleSpawner> dungeonVehicleSpawners;
	List<DungeonSpawner> dungeonSpawners;

	/// <summary>
	/// Passed to each spawner's DoSpawnWave, so spawners see 0 for the first wave, 1 for the next,
	/// and so on.
	/// </summary>
	int currentWave = 0;
	bool lightOn;

	float holdoutMoveY = 0f;

	Timer lightComeOn = new Timer(5);

	DungeonGate entryGate;
	DungeonGate exitGate;

	/// <summary>
	/// Delay, counted from entering room 2, before the boss is created.
	/// </summary>
	Timer crabSpawnTimer = new Timer(10);
	Creature crabBoss;
	/// <summary>
	/// Set on entering room 2. Together with a null crabBoss, it lets Update create the boss once
	/// crabSpawnTimer expires.
	/// </summary>
	bool spawnStarted;

	/// <summary>
	/// Returns the holdout fields to their idle values and kills every entity in each room world
	/// that exists, so the next entry into room 0 starts from an empty dungeon.
	/// </summary>
	public void Reset(Dungeon dungeon)
	{
		TogglePower(dungeon, "Vehicle Generator", true);
		TogglePower(dungeon, "Vehicle Defense", false);
		
		holdoutStarted = false;
		holdoutOver = false;
		
		dungeonVehicleSpawners = null;
		dungeonSpawners = null;
		currentWave = 0;
		lightOn = false;
		holdoutMoveY = 0f;

		crabBoss = null;
		spawnStarted = false;

		//Remove entities in the world
		for (int i = 0; i < dungeon.rooms.Count; i++)
		{
			DungeonRoom room = dungeon.rooms[(byte)i];
			EdgeDynamicWorld world = (EdgeDynamicWorld)EGame.i.getWorldByID(room.worldID);
			if (world != null)
			{
				foreach (Entity entity in world.entities)
				{
					entity.kill();
				}
			}
		}
	}

	public override void LeaveDungeon(Dungeon dungeon, PlayerEntity player)
	{

	}

	/// <summary>
	/// Chains two rooms after the root from the first two room entries of the dungeon data, marks
	/// the second as the deepest room, then reports the dungeon ID to the callback if one was
	/// given.
	/// </summary>
	public override void Generate(Dungeon dungeon, DungeonRoom rootRoom, OnDungeonReady dungeonReady)
	{
		DungeonRoom currentRoom = rootRoom;

		currentRoom = dungeon.AddRoom(currentRoom, dungeon.Data.rooms[0]);
		currentRoom = dungeon.AddRoom(currentRoom, dungeon.Data.rooms[1]);
		dungeon.deepestRoom = currentRoom;

		Debug.Log("FINISHED GENERATING");

		if (dungeonReady != null)
		{
			dungeonReady(dungeon.ID);
		}
	}

	public override void EnterRoom(Dungeon dungeon, PlayerEntity player, DungeonRoom room, byte targetDoorID)
	{
		// Any room entered locks the door tagged HoldoutEntryHalf in that room's world. Only room
		// 0 goes on to reset and rebuild the holdout.
		EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(room.worldID);

		if (world != null)
		{
			DungeonDoor door = world.placeableLayer.getPlaceableByTag("HoldoutEntryHalf").script as DungeonDoor;
			door.Locked = true;
		}

		if (room.roomID == 2)
		{
			Debug.Log("ENTERED ROOM");
			crabSpawnTimer.reset();
			spawnStarted = true;
		}

		// Room 2 only arms the boss timer above; everything below is the room 0 setup.
		if (room.roomID != 0)
			return;

		// Reset clears the cached spawners and gates, so CollectPlaceables must run after it and
		// before entryGate is used.
		Reset(dungeon);
		lightComeOn.reset();

		dungeon.randomizeDoors = false;

		CollectPlaceables(dungeon, room);
		TogglePower(dungeon, "Vehicle Generator", true);

		world.SetCustomSky("Skies/Holdout_Holiday");

		if (!holdoutStarted || holdoutOver)
		{
			entryGate.Open = true;
		}
	}

	/// <summary>
	/// Caches the room's dungeon spawners, vehicle spawners and the gates tagged DoorEntry and
	/// DoorExit. If the world is missing, the previously cached values stay.
	/// </summary>
	void CollectPlaceables(Dungeon dungeon, DungeonRoom room)
	{
		EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(room.worldID);

		if (world == null)
			return;

		dungeonSpawners = world.placeableLayer.GetPlaceables<DungeonSpawner>();
		dungeonVehicleSpawners = world.placeableLayer.GetPlaceables<DungeonVehicleSpawner>();

		entryGate = world.placeableLayer.getPlaceableByTag("DoorEntry").script as DungeonGate;
		exitGate = world.placeableLayer.getPlaceableByTag("DoorExit").script as DungeonGate;
	}

	void CollectRules(Dungeon dungeon)
	{
		EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(dungeon.rooms[0].worldID);

		if (world == null)
			return;

		int iWaveTick = 0;
		float fWaveTick = 0f;

		// WaveTick may be stored as an int or a float. The int read is tried first and converted,
		// so an int 45 becomes 45f; otherwise the float read fills fWaveTick.
		if (world.customData.get("WaveTick", out iWaveTick))
		{
			fWaveTick = iWaveTick;
		}
		else
		{
			world.customData.get("WaveTick", out fWaveTick);
		}

		int iMove = 0;

		// SkyMove is read the same way into holdoutMoveY, which later becomes the vertical sky
		// movement when the holdout starts.
		if (world.customData.get("SkyMove", out iMove))
		{
			holdoutMoveY = iMove;
		}
		else
		{
			world.customData.get("SkyMove", out holdoutMoveY);
		}

		waveTick.set(fWaveTick);

		currentWave = 0;
	}

	void TogglePower(Dungeon dungeon, string lightName, bool on)
	{
		EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(dungeon.rooms[0].worldID);

		if (world == null)
			return;

		for (int i = 0; i < 200; i++)
		{
			Placeable placeable = world.placeableLayer.getPlaceableByTag(lightName + "_" + i);

			break;
		}
	}

	public override void Update(Dungeon dungeon)
	{
		DungeonRoom room = dungeon.rooms[0];
		EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(room.worldID);

		// crabBoss stays set after creation until Reset, so the null check limits this to one boss
		// per arming.
		if (spawnStarted && crabSpawnTimer.expired() && crabBoss == null)
		{
			EdgeAlternateWorld bossRoom = (EdgeAlternateWorld)EGame.i.getWorldByID(dungeon.rooms[2].worldID);

			if (bossRoom != null)
			{
				Placeable bossSpawn = bossRoom.placeableLayer.getPlaceableByTag("BossSpawn");

				if (bossSpawn != null)
				{
					crabBoss = EGame.i.getCreatureFactory().Create(EGame.i.getDatabase().getTangible<CreatureData>("CreatureGUID_HolidayMatriarch"), bossSpawn.world,
					bossSpawn.Middle.x, bossSpawn.Middle.y, false);
					// This subscription is what lets the boss's death open the exit gate.
					crabBoss.onEntityEvent += crabBoss_onEntityEvent;
				}
			}
		}

		if (holdoutStarted && !holdoutOver && EGame.i.currentWorld == world)
		{
			gc.system.ShakeCamera(0.1f, 0.1f);
		}

		// Once the holdout is over, the exit gate is opened on each update in which room 0 holds
		// no living creature; null and killed entries do not count.
		if (holdoutOver)
		{
			world = (EdgeAlternateWorld)EGame.i.getWorldByID(room.worldID);

			if (world != null)
			{
				bool found = false;

				for (int i = 0; i < world.entities.Count; i++)
				{
					if (world.entities[i] == null || world.entities[i]._killed)
					{
						continue;
					}
					else
					{
						if (world.entities[i].entityTypeID == EntityType.Creature)
						{
							found = true;
							break;
						}
					}
				}

				if (!found)
				{
					exitGate.Open = true;
				}
			}
		}

		// Waves are checked only while the holdout runs: after it has started and until it is over.
		if (!holdoutStarted || holdoutOver)
			return;

		//Check Wave!
		if (waveTick.expired())
		{
			// Returning here leaves waveTick expired, so the check repeats on the next update.
			if (dungeonSpawners == null)
				return;

			bool spawned = false;

			//Each dungeon spawner
			for (int i = 0; i < dungeonSpawners.Count; i++)
			{
				Creature creature = dungeonSpawners[i].DoSpawnWave(currentWave);

				if (creature != null)
				{
					spawned = true;
					(creature.script as BaseCreature).aggroRange = 1000f;
				}
			}

			// The counter advances even on the final, empty wave.
			currentWave++;

			// One wave in which no spawner produced a creature ends the holdout.
			if (!spawned)
			{
				TogglePower(dungeon, "Vehicle Defense", true);
				TogglePower(dungeon, "Vehicle Generator", false);

				holdoutOver = true;

				//Reset Music!
				if (world != null)
				{
					world.PlaySound("OutpostHolidayMusic", 0f, 0f);
					world.SetSkyMove(0f, 0f);
				}
			}

			// Restarts the interval only after a wave has been processed.
			waveTick.reset();
		}
	}

	/// <summary>
	/// On a murdered event, opens the DoorExit gate in the world the entity is in, when that world
	/// is an EdgeAlternateWorld. Returns true for every event.
	/// </summary>
	bool crabBoss_onEntityEvent(Entity entity, EntityEvent evt, object parameter)
	{
		if (entity != null && evt == EntityEvent.murdered)
		{
			EdgeDynamicWorld world = entity.currentWorld;
			if (world != null && world is EdgeAlternateWorld)
			{
				DungeonGate exitGate = ( ( world as EdgeAlternateWorld ).placeableLayer.getPlaceableByTag("DoorExit").script as DungeonGate);
				exitGate.Open = true;
			}
		}

		return true;
	}

	/// <summary>
	/// Handles only Interact from room 0. The first such message while idle starts the holdout, and
	/// every Interact from room 0 returns false; other messages and rooms return true.
	/// </summary>
	public override bool ReceiveRoomMessage(Dungeon dungeon, byte roomID, string message)
	{
		DungeonRoom room = dungeon.rooms[roomID];

		switch (message)
		{
			case "Interact":
				if (roomID == 0)
				{
					if (!holdoutStarted && !holdoutOver)
					{
						// CollectRules sets the wave interval and sky movement before anything
						// spawns. CollectPlaceables refills the caches that the vehicle loop and
						// entryGate below depend on.
						CollectRules(dungeon);
						CollectPlaceables(dungeon, room);

						for (int i = 0; i < dungeonVehicleSpawners.Count; i++)
						{
							dungeonVehicleSpawners[i].DoSpawn();
						}

						entryGate.Open = false;

						TogglePower(dungeon, "Vehicle Generator", false);
						TogglePower(dungeon, "Vehicle Defense", true);

						EdgeAlternateWorld world = (EdgeAlternateWorld)EGame.i.getWorldByID(dungeon.rooms[0].worldID);

						if (world != null)
						{
							world.PlaySound("HolidayHoldoutMusic", 0f, 0f);
							world.SetSkyMove(0f, holdoutMoveY);

							if (EGame.i.currentWorld == world)
							{
								gc.system.ShakeCamera(0.1f, 1f);
							}
						}

						// Once holdoutStarted is set, Update begins wave checks and camera shake
						// on its next call.
						holdoutOver = false;
						holdoutStarted = true;
					}

					return false;
				}

				break;
		}

		return true;
	}
}
