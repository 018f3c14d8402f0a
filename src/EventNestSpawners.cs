/*
 * Runs a two-phase predefined event stage. First the nests, placeables with a given nameTag in the
 * event area, must be destroyed while they spawn creatures; then every creature of the given GUID
 * left in the area must be killed. On the server, OnUpdate spawns on a countdown while nests
 * remain and afterwards polls for surviving creatures. OnGameEvent counts destroyed nests down,
 * and CheckActiveTargets recounts them from the world on activation and wake. The nest counters
 * reach clients through the state packet and drive GetGoal.
 */
using UnityEngine;
using Lidgren.Network;

[FactoryAttribute("PredefinedEvents", "EventNestSpawners")]
[PEStageField("targetGUID", PredefinedEventFieldType.StringField, true, "The placeable GUID of the placeable that needs to be destroyed.")]
[PEStageField("creatureGUID", PredefinedEventFieldType.StringField, true, "The guid of the creatures spawned that need to be killed.")]
[PEStageField("totalTargets", PredefinedEventFieldType.IntField, true, "The total amount of placeables of that nameTag within the PEs area.")]
[PEStageField("targetName", PredefinedEventFieldType.StringField, true, "The 'nameTag' of the placeables that needs to be destroyed.")]
[PEStageField("creatureCount", PredefinedEventFieldType.IntField, true, "The amount of creatures that must be killed for the stage to advance")]
[PEStageField("spawnRate", PredefinedEventFieldType.FloatField, true, "The time between spawns for each spawner.")]
public class EventNestSpawners : PredefinedEventStageScript {

	string targetName = string.Empty;
	string targetGUID = string.Empty;
	PlaceableData targetData;
	int totalTargets = 0;
	/// <summary>
	/// Nests still standing; spawning runs while this is nonzero.
	/// </summary>
	int targets = 0;
	float spawnRate;
	/// <summary>
	/// Countdown to the next spawn wave, refilled from spawnRate after each wave and on wake.
	/// </summary>
	float remainingSpawnRate;

	int creatureCount = 0;
	string creatureGUID = string.Empty;

	CreatureData creatureData;

	public override void OnInit(PredefinedEvent evt)
	{
		targetName = evt.GetCurrentStage().GetStringField("targetName");
		targetGUID = evt.GetCurrentStage().GetStringField("targetGUID");
		targetData = EGame.i.getDatabase().getTangible<PlaceableData>(targetGUID);
		totalTargets = evt.GetCurrentStage().GetIntField("totalTargets");
		targets = totalTargets;
		spawnRate = evt.GetCurrentStage().GetFloatField("spawnRate");
		remainingSpawnRate = spawnRate;
		creatureCount = evt.GetCurrentStage().GetIntField("creatureCount");
		creatureGUID = evt.GetCurrentStage().GetStringField("creatureGUID");

		creatureData = EGame.i.getDatabase().getTangible<CreatureData>(creatureGUID);
	}

    public override void OnUpdate(PredefinedEvent evt)
    {
		if (gc.net.IsClient)
			return;

		int xstart = evt.GetPosition().x;
		int ystart = evt.GetPosition().y;
		int xrange = evt.GetSize().x;
		int yrange = evt.GetSize().y;

		if (targets != 0)
		{
			remainingSpawnRate -= Time.deltaTime;
			// A wave starts only when the countdown drops below zero, not when it reaches zero.
			if(remainingSpawnRate < 0)
            {
				remainingSpawnRate = spawnRate;

				int enemyCount = 0;

				evt.world.getEntitiesInAreaStep(xstart, ystart, xrange, yrange, (Entity entity) => {
					if (entity.entityTypeID != Entity.eEntityID.SCREEP)
						return true;

					Creature screep = entity as Creature;

					if (screep == null)
						return true;

					if(screep.data.guid == creatureGUID)
						enemyCount++;

					return true;
				});

				// The cap uses the configured totalTargets, not the nests left; with totalTargets
				// 3 and creatureCount 2, no wave spawns while 6 or more matching creatures are in
				// the area.
				if (enemyCount >= totalTargets * creatureCount)
					return;

				// Each nest still standing spawns creatureCount creatures, so 2 nests with
				// creatureCount 2 add 4 even if that goes past the cap.
				evt.world.GetPlaceablesInAreaStep(xstart, ystart, xrange, yrange, (Placeable placeable) => {

					if (placeable.NameTag != targetName)
						return;

					for(int i = 0; i < creatureCount; i++)
						SpawnCreature(placeable);
				});

			}
		}
		else
        {
			// With no nests left, the area is scanned each time checkEnemies expires, and the
			// stage advances when no matching creature is found.
			if (checkEnemies.expired())
			{
				checkEnemies.reset();

				bool foundEntity = false;
				evt.world.getEntitiesInAreaStep(xstart, ystart, xrange, yrange, (Entity entity) => {
					if (entity.entityTypeID != Entity.eEntityID.SCREEP)
						return true;

					Creature screep = entity as Creature;

					if (screep == null)
						return true;

					if (screep.data.guid == creatureGUID)
						foundEntity = true;

					return true;
				});

				if (!foundEntity)
					evt.AdvanceStage();
			}
		}

	}

    /// <summary>
    /// GetValidSpawn may move p away from the nest's middle, and no creature is made when it
    /// returns false.
    /// </summary>
    private void SpawnCreature(Placeable placeable)
    {
		Vector2 p = placeable.Middle;

		if (placeable.world.GetValidSpawn(ref p, creatureData.size, false))
			EGame.i.getCreatureFactory().Create(creatureData, placeable.world, p.x, p.y, false);
    }

	public override bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker)
    {
		Placeable placeable = marker as Placeable;

		if (placeable == null)
			return false;

		// Every placeable with the nest nameTag is marked; none are excluded by progress.
		return placeable.NameTag == targetName;
    }

	public override void OnActivateStage(PredefinedEvent evt)
    {
		CheckActiveTargets(evt);
	}

    public override void OnWake(PredefinedEvent evt, float sleepTime)
    {
		remainingSpawnRate = spawnRate;
		CheckActiveTargets(evt);
	}

	/// <summary>
	/// Timer for the second-phase creature check; OnUpdate resets it after each check.
	/// </summary>
	Timer checkEnemies = new Timer(1);

	private void CheckActiveTargets(PredefinedEvent evt)
    {
		if (gc.net.IsClient)
			return;

		if (targetGUID == string.Empty)
			return;

		int xstart = evt.GetPosition().x;
		int ystart = evt.GetPosition().y;
		int xrange = evt.GetSize().x;
		int yrange = evt.GetSize().y;

		// Overwrites targets with the live count of nests in the area, so nests already gone at
		// activation or wake are not waited for.
		targets = evt.world.GetPlaceablesInAreaWithNameCount(xstart, ystart, xrange, yrange, targetName);
		evt.SendStateUpdate();
	}

    public override void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg)
    {
		msg.Write((byte)totalTargets);
		msg.Write((byte)targets);
	}

    public override void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg)
    {
		totalTargets = msg.ReadByte();
		targets = msg.ReadByte();
	}

    public override void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter)
    {
		if (gc.net.IsClient)
			return;

		switch (gameEvt)
        {
			case PredefinedEventGameEvents.DamageDestroyedPlaceable:
				Placeable placeable = (Placeable)parameter;
				if (placeable.NameTag == targetName)
				{
					// Each destroyed nest lowers targets; reaching 0 switches OnUpdate to the
					// creature check instead of advancing the stage here.
					targets--;
					if (gc.net.IsServer)
						evt.SendStateUpdate();
				}
				break;
        }
	}

	public override string GetGoal(PredefinedEvent evt)
    {

		if (targetData == null)
			return "Invalid goal";

		// For example, totalTargets 3 with 1 left shows (2/3); at 0 the text switches to the kill
		// phase.
		if (targets != 0)
			return " (" + (totalTargets - targets) + "/" + totalTargets + ") Destroy the " + targetData.name + "s.";
		else
			return "Kill the " + creatureData.name + "s.";
	}

}
