/*
 * Runs a timed pod-defense event on the server: an overall countdown, twelve scripted waves, and a
 * quest panel kept current for each nearby player. OnUpdate drives everything. spawnCheckTimer
 * advances waves through GetNextWave, and playerUpdateTimer enrolls players through AddPlayers,
 * spawns creatures through SpawnNextCreatures and rewrites quest goals. successState is 0 while
 * running, 1 after OnDamageDisabled reports a loss, and 2 once the countdown reaches zero, which
 * also triggers DoRewards. GetSpawnPoints runs on world ready to fill spawnPoints and towers
 * before they are used.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Factory("Placeables", "HalloweenPod")]
public class HolidayHalloweenPod : PlaceableScript
{
	/// <summary>
	/// Each expiry spawns the next creatures and refreshes every enrolled player's quest goals.
	/// </summary>
	private Timer playerUpdateTimer = new Timer(1);
	/// <summary>
	/// Its first expiry starts wave 1; after that, GetNextWave sets it to each wave's length.
	/// </summary>
	private Timer spawnCheckTimer = new Timer(60);
	/// <summary>
	/// Overall countdown, reduced by gc.system.tick each update. Reaching 0 while still running
	/// counts as success.
	/// </summary>
	public double timeLeft = 810;
	/// <summary>
	/// Countdown shown in the wave goal. GetNextWave gives it the same value it passes to
	/// spawnCheckTimer, so it tracks the time to the next wave.
	/// </summary>
	public double waveTimeLeft = 60;
	private List<PlayerEntity> activePlayers = new List<PlayerEntity>();
	/// <summary>
	/// 0 before the first wave, 1 to 12 during scripted waves, and higher once they run out;
	/// OnDamageDisabled forces it to 100.
	/// </summary>
	private int currentWave = 0;
	/// <summary>
	/// Shared index into both wave lists, reset to 0 at each wave and advanced once per spawn tick.
	/// </summary>
	private int currentSpawn = 0;
	/// <summary>
	/// 0 running, 1 failed, 2 succeeded.
	/// </summary>
	private int successState = 0;
	System.Random random = new System.Random();
	/// <summary>
	/// Creature GUIDs spawned in order at spawnPoints[0]; null before wave 1 and after wave 12.
	/// </summary>
	private string[] currentWavePoint1;
	/// <summary>
	/// Creature GUIDs spawned in order at spawnPoints[1], with the same null cases.
	/// </summary>
	private string[] currentWavePoint2;
	private string questGUID = "QuestGUID_HolidayHalloween";
	/// <summary>
	/// Filled from tags HoldoutSpawn_1_1 to HoldoutSpawn_4_1. SpawnNextCreatures spawns at slots 0
	/// and 1.
	/// </summary>
	private Point[] spawnPoints = new Point[4];
	/// <summary>
	/// Set by the first enrollment so that the drop of three candy corn items near the pod happens
	/// once per pod.
	/// </summary>
	private bool givenCandyCorn = false;

	public string Time
	{
		get
		{
			// Turns the seconds into a clock time and prints minutes and seconds, so 810 becomes
			// 13:30. Hours are dropped, so 3700 would show 01:40.
			TimeSpan ts = TimeSpan.FromSeconds(timeLeft);
			DateTime dateTime = DateTime.Today.Add(ts);
			return dateTime.ToString("mm:ss");
		}
	}

	public string WaveTime
	{
		get
		{
			// Same formatting as Time, so 90 becomes 01:30.
			TimeSpan ts = TimeSpan.FromSeconds(waveTimeLeft);
			DateTime dateTime = DateTime.Today.Add(ts);
			return dateTime.ToString("mm:ss");
		}
	}

	/// <summary>
	/// Placeables named TriggeredEncounter2015_Pumpkin. GetSpawnPoints replaces this list, and
	/// OnUpdate counts it for the tower goal.
	/// </summary>
	List<Placeable> towers = new List<Placeable>();

	#region PlaceableScript implementation

	public override void OnWorldReady()
	{
		// Spawn points and towers are looked up once here, before OnUpdate needs them.
		GetSpawnPoints();
	}

	public override void OnUpdate()
	{
		// All event logic runs off the client; clients return at once.
		if (gc.net.IsClient)
			return;

		timeLeft -= gc.system.tick;
		waveTimeLeft -= gc.system.tick;

		// Both countdowns clamp at 0, so the equality test below can match and the mm:ss text
		// never goes negative.
		if (timeLeft < 0)
		{
			timeLeft = 0;
		}

		if (waveTimeLeft < 0)
		{
			waveTimeLeft = 0;
		}

		// Only a countdown that ends while running gives rewards. OnDamageDisabled zeroes timeLeft
		// but sets state 1 with it, so a loss never enters this branch.
		if (timeLeft == 0 && successState == 0)
		{
			successState = 2;
			DoRewards();
		}

		// Players in range are enrolled before each wave change.
		if (successState == 0 && spawnCheckTimer.expired())
		{
			spawnCheckTimer.reset();
			AddPlayers();
			Debug.Log("Next Wave!!!");
			GetNextWave();
		}

		if (playerUpdateTimer.expired())
		{
			playerUpdateTimer.reset();

			// Until the first wave begins, players are enrolled on every tick, so nearby players
			// get the quest before wave 1.
			if (currentWave == 0)
			{
				AddPlayers();
			}

			SpawnNextCreatures();

			// Leaving players are gathered here and removed after the loop, because removing
			// inside the index loop would skip the next player.
			List<PlayerEntity> remove = new List<PlayerEntity>();

			//Set state based on variables!
			for (int i = 0; i < activePlayers.Count; i++)
			{
				Quest quest = activePlayers[i].Stats.quests.GetActiveQuest(questGUID);

				// A player in another world or more than 400 units from the pod is dropped.
				// AddPlayers can enroll them again later when they are within 200 units.
				if (activePlayers[i].currentWorld.worldID != placeable.world.worldID || Vector2.Distance(activePlayers[i].pos,
				placeable.GetPosition()) > 400)
				{
					//Or > dist
					remove.Add(activePlayers[i]);
					continue;
				}

				// A missing quest is added and then fetched again, so an enrolled player without
				// the quest gets it on the next tick.
				if (quest == null)
				{
					activePlayers[i].Stats.quests.AddQuest(questGUID, 0);
					quest = activePlayers[i].Stats.quests.GetActiveQuest(questGUID);
				}

				if (quest != null)
				{
					RiftQuest riftQuest = quest.script as RiftQuest;

					riftQuest.NonRiftSetup(quest, placeable.GetPosition(), 500);

					if (successState == 0)
					{
						int undeployed = 0;
						int inProgress = 0;
						int done = 0;

						// Each tower counts in one bucket: undeployed without a tower, done with
						// an UpgradeValue above 0, and in progress otherwise. For example, 5
						// towers with 2 empty and 1 upgraded show 2/2/1.
						for (int x = 0; x < towers.Count; x++)
						{
							if (!(towers[x].script as TowerHardpoint).HasTower())
							{
								undeployed++;
							}
							else if ((towers[x].script as TowerHardpoint).UpgradeValue > 0)
							{
								done++;
							}
							//Upgraders!
							else
							{
								inProgress++;
							}
						}

						riftQuest.ForceUpdateGoal(quest, 0, "Defend the Pods", false);

						// The wave goal shows currentWave + 1, capped at 12, so while currentWave
						// is 3 it reads Wave: 4 with the wave countdown. From 12 on, it shows the
						// overall countdown instead.
						if (currentWave < 12)
							riftQuest.ForceUpdateGoal(quest, 1, "Wave: " + Mathf.Min(currentWave + 1, 12) + " " + WaveTime + "", false);
						else
							riftQuest.ForceUpdateGoal(quest, 1, "Pumpkins Souls: " + Time + "", false);

						riftQuest.ForceUpdateGoal(quest, 2, "Pumpkin Towers: U/He/D - " + undeployed + "/" + inProgress + "/" + done, false);
						riftQuest.ForceState(quest, QuestState.Active);
					}

					// The failed state is rewritten on every tick for as long as the player stays
					// enrolled.
					if (successState == 1)
					{
						riftQuest.ForceUpdateGoal(quest, 0, "Challenge Failed", false);
						riftQuest.ForceUpdateGoal(quest, 1, "Get back in the tunnels", false);
						riftQuest.ForceUpdateGoal(quest, 2, "", false);
						riftQuest.ForceState(quest, QuestState.Failed);
					}

					// Completed players are removed after this update, so completion is written
					// once per player.
					if (successState == 2)
					{
						riftQuest.ForceUpdateGoal(quest, 0, "Defend the Pods", true);
						riftQuest.ForceUpdateGoal(quest, 1, "Pumpkins Souls: Complete", true);
						riftQuest.ForceUpdateGoal(quest, 2, "", false);
						riftQuest.ForceState(quest, QuestState.Complete);
						remove.Add(activePlayers[i]);
					}
				}
			}

			for (int i = 0; i < remove.Count; i++)
			{
				activePlayers.Remove(remove[i]);
			}
		}
	}

	public override void OnDeallocated()
	{

	}

	/// <summary>
	/// Marks the event lost. State 1 stops wave changes and the success branch, and timeLeft and
	/// currentWave are pushed to their end values.
	/// </summary>
	public override void OnDamageDisabled()
	{
		Debug.Log("You lose on Damage Disabled");
		successState = 1;
		timeLeft = 0;
		currentWave = 100;
	}

	/// <summary>
	/// Spawns the currentSpawn-th entry of each list at its point, so each list feeds one creature
	/// per tick. In wave 8, point 1 has 3 entries and point 2 has 6, so after the third tick only
	/// point 2 keeps spawning. currentSpawn keeps rising past both lengths, and nothing spawns
	/// until the next wave resets it.
	/// </summary>
	private void SpawnNextCreatures()
	{
		if (currentWavePoint1 != null && currentSpawn < currentWavePoint1.Length )
		{
			SpawnCreature(spawnPoints[0], currentWavePoint1[currentSpawn]);
		}

		if (currentWavePoint2 != null &&  currentSpawn < currentWavePoint2.Length ) 
		{
			SpawnCreature(spawnPoints[1], currentWavePoint2[currentSpawn]);
		}

		currentSpawn++;
	}

	private void GetSpawnPoints()
	{
		// Builds tags HoldoutSpawn_1_1 to HoldoutSpawn_4_1. A missing tag leaves that slot at its
		// default Point.
		for (int i = 0; i < spawnPoints.Length; i++)
		{
			string tag = string.Format("HoldoutSpawn_{0}_{1}", i + 1, 1);
			Placeable p = placeable.world.placeableLayer.getPlaceableByTag(tag);

			if (p != null)
			{
				// Coordinates are truncated to int, with 3 subtracted from y.
				spawnPoints[i] = new Point((int)p.GetPosition().x, (int)p.GetPosition().y - 3);
				Debug.Log("Spawn Point Added at: " + spawnPoints[i].x + "," + spawnPoints[i].y);
			}
		}

		// towers is replaced by the named placeables found in the pod's world.
		towers = placeable.world.placeableLayer.GetPlaceables("TriggeredEncounter2015_Pumpkin");
	}

	/// <summary>
	/// Creates one creature of the given GUID at the point. A failed creation is logged and
	/// skipped.
	/// </summary>
	private void SpawnCreature(Point point, string guid)
	{
		Creature creature = EGame.i.getCreatureFactory().Create(EGame.i.getDatabase().getTangible<CreatureData>(guid), placeable.world,
		point.x, point.y, false);

		if (creature == null)
		{
			Debug.Log("Creature Failed to Spawn " + guid);
			return;
		}

		creature.allowAutoCleanup = false;
	}

	/// <summary>
	/// Gives each Player entity in the pod's world, enrolled or not, its own loot roll from the
	/// HolidayHalloweenSuccess table. Nothing is given if the table is missing.
	/// </summary>
	private void DoRewards()
	{
		string dataGUID = "HolidayHalloweenSuccess";
		NestedLootTableData data = EGame.i.getDatabase().getTangible<NestedLootTableData>(dataGUID);

		if (data != null)
		{
			//Rewards!
			for (int i = 0; i < placeable.world.entities.Count; i++)
			{
				if (placeable.world.entities[i].entityTypeID == EntityType.Player)
				{
					// Called inside the loop, so every player receives a separate list from
					// getLoot.
					List<Item> loot = data.getLoot(18);

					for (int x = 0; x < loot.Count; x++)
					{
						(placeable.world.entities[i] as PlayerEntity).Container.AddReward(loot[x]);
					}
				}
			}
		}
	}

	private void AddPlayers()
	{
		// Entities within 200 units of the pod are written into a 100-slot buffer, and the scan
		// below stops at the first null slot.
		Entity[] set = new Entity[100];
		int numberFound = placeable.world.getEntitiesInRange(placeable.GetPosition(), 200, null, ref set);

		for (int i = 0; i < set.Length; i++)
		{
			if (set[i] == null)
				break;

			if (set[i].entityTypeID == EntityType.Player)
			{
				// Only players not yet enrolled get the candy corn and schematics. A player who
				// was dropped for leaving and is found again goes through all of this again.
				if (!activePlayers.Contains(set[i] as PlayerEntity))
				{
					activePlayers.Add(set[i] as PlayerEntity);

					// The crafting-item removal with 64000 is done first, then 2 charges are
					// inserted.
					Item candyCorn = new Item() { TangibleGUID = "ConsumableGUID_Candycorn", Charges = 1 };
					(set[i] as PlayerEntity).Container.inventory.RemoveCraftingItems(candyCorn, 64000);
					candyCorn.Charges = 2;
					(set[i] as PlayerEntity).Container.inventory.Insert(candyCorn, true);

					// Only the first enrollment ever triggers this drop: three items of 3 charges
					// each, at y minus 5 and x offsets of -5, 0 and +5 from the pod's middle.
					if (!givenCandyCorn)
					{
						givenCandyCorn = true;

						Item item1 = new Item() { TangibleGUID = "ConsumableGUID_Candycorn", Charges = 3 };
						Item item2 = new Item() { TangibleGUID = "ConsumableGUID_Candycorn", Charges = 3 };
						Item item3 = new Item() { TangibleGUID = "ConsumableGUID_Candycorn", Charges = 3 };

						WorldItem.CreateWorldItem(placeable.Middle.x - 5, placeable.Middle.y - 5, placeable.world, item1);
						WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y - 5, placeable.world, item2);
						WorldItem.CreateWorldItem(placeable.Middle.x + 5, placeable.Middle.y - 5, placeable.world, item3);
					}

					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_ChickenSchematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_GingerbreadSchematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_LogAStockSchematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_PoinsettaSchematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_ReindeerSchematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_Snowmanschematic", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_XMasHat", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_XMasSign", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_ZombieGuest", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HorsemanCloset", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HorsemanFountain", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HorsemanGrave", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HorsemanLog", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HorsemanPlaque", true);

					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenBanner", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenChandelier", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenDanceOsserary", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenMasterBedroom", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenRustTubBeast", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenSkullSink", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenTree", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenFence", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenFrankenTable", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenMerchantWall", true);

					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenSwamp", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenRust", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenFields", true);
					(set[i] as PlayerEntity).Container.schematicList.Learn("SchematicGUID_HalloweenDeco", true);
				}
			}
		}
	}

	/// <summary>
	/// Advances to the next wave. It resets the spawn index, picks both GUID lists for the new
	/// wave, and sets waveTimeLeft and spawnCheckTimer to that wave's length.
	/// </summary>
	private void GetNextWave()
	{
		currentSpawn = 0;
		currentWave++;
		Debug.Log("Wave Number: " + currentWave);

		switch (currentWave)
		{
			case 1:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				// Wave lengths are 60 for waves 1 and 2, 90 for 3 and 4, 40 for 5 to 7, 100 for 8,
				// 30 for 9 and 10, and 100 for 11 and 12.
				waveTimeLeft = 60;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 2:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 60;
				spawnCheckTimer.set(waveTimeLeft);
				break;
			case 3:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 90;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 4:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 90;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 5:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 40;
				spawnCheckTimer.set(waveTimeLeft);
				break;
			case 6:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 40;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 7:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				waveTimeLeft = 40;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 8:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				waveTimeLeft = 100;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 9:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				waveTimeLeft = 30;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 10:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinArcher" };
				waveTimeLeft = 30;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 11:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher" };
				waveTimeLeft = 100;
				spawnCheckTimer.set(waveTimeLeft);
				break;

			case 12:
				currentWavePoint1 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				currentWavePoint2 = new string[] { "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinArcher", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun", "CreatureGUID_HolidayHalloweenPumpkinAttacker", "CreatureGUID_HolidayHalloweenPumpkinShotgun" };
				waveTimeLeft = 100;
				spawnCheckTimer.set(waveTimeLeft);
				break;
			// Past wave 12, both lists are null, so nothing more spawns. spawnCheckTimer is not
			// set again, and currentWave keeps rising at each expiry while the event runs.
			default:
				currentWavePoint1 = null;
				currentWavePoint2 = null;
				Debug.Log("You Win");
				break;
		}
	}

	#endregion
}
