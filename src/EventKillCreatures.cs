/*
 * Runs a predefined event stage that advances once enough creatures with a given GUID have died.
 * OnInit sets the kill counter, the server lowers it in OnGameEvent and sends it to clients as one
 * Int32, and GetGoal shows the count of deaths so far.
 */
using UnityEngine;
using Lidgren.Network;

[FactoryAttribute("PredefinedEvents", "EventKillCreatures")]
[PEStageField("creatureGUID", PredefinedEventFieldType.StringField, true, "The guid of the creatures spawned that need to be killed.")]
[PEStageField("creatureCount", PredefinedEventFieldType.IntField, true, "The amount of creatures that must be killed for the stage to advance")]
public class EventKillCreatures : PredefinedEventStageScript
{

	int creatureCount = 0;

	/// <summary>
	/// Deaths still needed; it counts down from creatureCount.
	/// </summary>
	int killsNeeded = 0;

	string creatureGUID = string.Empty;

	CreatureData creatureData;

	public override void OnInit(PredefinedEvent evt)
	{
		creatureCount = evt.GetCurrentStage().GetIntField("creatureCount");
		creatureGUID = evt.GetCurrentStage().GetStringField("creatureGUID");

		creatureData = EGame.i.getDatabase().getTangible<CreatureData>(creatureGUID);

		killsNeeded = creatureCount;
	}

    public override void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg)
    {
		msg.Write(killsNeeded);
	}

    public override void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg)
    {
		killsNeeded = msg.ReadInt32();
	}

    public override void OnWake(PredefinedEvent evt, float sleepTime)
    {
	}

	public override void OnActivateStage(PredefinedEvent evt)
    {
	}

	/// <summary>
	/// Marks each creature whose data GUID equals creatureGUID.
	/// </summary>
	public override bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker)
    {
		Creature creature = marker as Creature;
		if (creature != null && creature.data.guid == creatureGUID)
			return true;

		return false;
    }

	public override void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter)
    {
		if (gc.net.IsClient)
			return;

		switch (gameEvt)
        {
			case PredefinedEventGameEvents.CreatureDeath:
				Creature creature = parameter as Creature;
				if (creature != null && creature.data.guid == creatureGUID)
				{
					killsNeeded--;
					// The state goes out before the advance check, and the test uses <= 0, so the
					// stage still advances if the counter has passed zero.
					evt.SendStateUpdate();
					if (killsNeeded <= 0)
						evt.AdvanceStage();
				}
				break;
        }
	}

	public override string GetGoal(PredefinedEvent evt)
    {
		if (creatureData == null)
			return "Invalid Goal";

		// For example, creatureCount 4 and killsNeeded 3 give (1/4).
		return " ("+(creatureCount - killsNeeded) + "/" + creatureCount + ") Kill "+ creatureData.name + "'s";
	}


}
