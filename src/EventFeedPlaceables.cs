/*
 * Runs one stage of a predefined event in which players must feed placeables that share a nameTag
 * inside the event's area. OnInit reads the stage fields and sizes the record of fed placeables.
 * SetupFeeders points each matching ItemFeeder at the configured item when the stage activates or
 * wakes. On the server, OnGameEvent records each newly fed placeable and counts down until the
 * stage advances. The record and counters reach clients through the state packet and storage
 * through OnSave and OnLoad, and GetGoal builds its progress text from the same counters.
 */
using UnityEngine;
using System.Linq;
using Lidgren.Network;

[FactoryAttribute("PredefinedEvents", "EventFeedPlaceables")]
[PEStageField("resource", PredefinedEventFieldType.StringField, true, "The resource type of the item to be fed. Use this OR itemGUID.")]
[PEStageField("goalOverride", PredefinedEventFieldType.StringField, true, "Optional custom goal text")]
[PEStageField("targetName", PredefinedEventFieldType.StringField, true, "The placeable 'nameTag' of the placable that needs to be fed.")]
[PEStageField("chargesRequired", PredefinedEventFieldType.IntField, false, "How many charges of the item each placeable needs.")]
[PEStageField("targetGUID", PredefinedEventFieldType.StringField, true, "The placeables guid that needs to be activated.")]
[PEStageField("totalTargets", PredefinedEventFieldType.IntField, true, "Total valid placeables within the PEs space.")]
[PEStageField("itemGUID", PredefinedEventFieldType.StringField, true, "The GUID of the item to be fed. Use this OR resource.")]
[PEStageField("requiredTargets", PredefinedEventFieldType.IntField, false, "The amount of required placeable activations out of the total.")]
public class EventFeedPlaceables : PredefinedEventStageScript  {

	/// <summary>
	/// The nameTag that feeders, markers and fed events are all matched against.
	/// </summary>
	string targetName = string.Empty;
	string targetGUID = string.Empty;
	/// <summary>
	/// Looked up from targetGUID only to give GetGoal a display name; it stays null when the GUID
	/// is empty or not found.
	/// </summary>
	PlaceableData targetData;

	string itemGUID = string.Empty;
	string resource = string.Empty;
	int chargesRequired = 0;
	string goalOverride = string.Empty;

	int requiredTargets = 0;
	int totalTargets = 0;
	/// <summary>
	/// Feedings still needed before the stage advances; it counts down from requiredTargets or
	/// totalTargets.
	/// </summary>
	int targets = 0;

	/// <summary>
	/// The anchor tile (area[0]) of each placeable already fed, with one slot per possible target;
	/// a slot still at (0,0) counts as unused in every loop below.
	/// </summary>
	Point[] activatedPlaceables;

    public override void OnInit(PredefinedEvent evt)
    {
		targetName  = evt.GetCurrentStage().GetStringField("targetName");
		targetGUID  = evt.GetCurrentStage().GetStringField("targetGUID");
		totalTargets = evt.GetCurrentStage().GetIntField("totalTargets");
		requiredTargets = evt.GetCurrentStage().GetIntField("requiredTargets");
		resource = evt.GetCurrentStage().GetStringField("resource");
		itemGUID = evt.GetCurrentStage().GetStringField("itemGUID");
		chargesRequired = evt.GetCurrentStage().GetIntField("chargesRequired");
		goalOverride = evt.GetCurrentStage().GetStringField("goalOverride");

		// Sized from totalTargets before requiredTargets can lower the count, so there is a slot
		// for every possible target.
		activatedPlaceables = new Point[totalTargets];
		targets = totalTargets;
        // Only a nonzero requiredTargets below the total lowers the count needed; for example,
        // totalTargets 5 and requiredTargets 3 leave totalTargets at 5 and targets at 3, while
        // requiredTargets 0 leaves all 5 required.
        if (requiredTargets != 0 && requiredTargets < targets)
        {
            totalTargets = Mathf.Max(totalTargets, requiredTargets);
            targets = requiredTargets;
        }

		// These checks only log; the stage keeps running with whatever values were read.
		if (totalTargets == 0)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid totalTargets  field");
		if (targetName == string.Empty)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid targetName  field");
		if (targetGUID == string.Empty)
        {
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid targetGUID field");
        }
		else
        {
			targetData = EGame.i.getDatabase().getTangible<PlaceableData>(targetGUID);
			if (targetData == null)
            {
				Debug.LogError("Predefined Event : " + evt.data.guid + " specified invalid targetData. No TAngivle found in database : " + targetGUID);
            }
		}

		// Either field is enough, because both are passed to the feeders exactly as read.
		if (resource == string.Empty && itemGUID == string.Empty)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid resource OR itemGUID field");

		if (chargesRequired == 0)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid chargesRequired field");

	}

    public override void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg)
    {
		// Counts go out as single bytes and coordinates as ushorts, so OnReceiveStatePacket must
		// read the same widths in the same order.
		msg.Write((byte)requiredTargets);
		msg.Write((byte)totalTargets);
		msg.Write((byte)targets);
		msg.Write((byte)activatedPlaceables.Length);
		for(int i = 0; i < activatedPlaceables.Length; i++)
        {
			msg.Write((ushort)activatedPlaceables[i].x);
			msg.Write((ushort)activatedPlaceables[i].y);
        }

	}

    public override void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg)
    {
		requiredTargets = msg.ReadByte();
		totalTargets = msg.ReadByte();
		targets = msg.ReadByte();

		// The array is rebuilt from the packet, and every received position but the unused (0,0)
		// is activated again on the client so its visuals match the server.
		activatedPlaceables = new Point[msg.ReadByte()];

		for (int i = 0; i < activatedPlaceables.Length; i++)
		{
			activatedPlaceables[i] = new Point(msg.ReadUInt16(), msg.ReadUInt16());
			Placeable placeable = evt.world.GetPlaceable(activatedPlaceables[i].x, activatedPlaceables[i].y);
			if (placeable != null && (activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0))
				placeable.OnPredefinedEventActivate(evt);
		}
	}

	/// <summary>
	/// Returns true only for a placeable with the target nameTag that has not been fed yet, so fed
	/// ones lose their marker; any other marker, or a null record, gives false.
	/// </summary>
	public override bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker)
    {
		Placeable placeable = marker as Placeable;
		if (placeable == null)
			return false;

		if (activatedPlaceables == null)
			return false;

		for(int i = 0; i < activatedPlaceables.Length; i++)
        {
			// A placeable is identified by its first area tile, the same point OnGameEvent stores.
			if (activatedPlaceables[i].x == placeable.area[0].x && activatedPlaceables[i].y == placeable.area[0].y)
				return false;
        }

		return placeable.NameTag == targetName;
    }

	public override void OnSave(PredefinedEvent evt, CustomData data)
    {
		// Only the fed anchors are saved; OnLoad derives targets back from them.
		data.set("activatedPlaceables", activatedPlaceables);
	}

	public override void OnLoad(PredefinedEvent evt, CustomData data)
    {
		// The remaining count is derived from the saved slots rather than stored. A slot counts
		// unless it is the unused (0,0).
		if(data.get("activatedPlaceables", out activatedPlaceables))
        {
            // Each filled slot lowers whatever value targets already holds; for example, 3 with
            // two filled slots leaves 1.
            for (int i = 0; i < activatedPlaceables.Length; i++)
            {
				if (activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0)
					targets--;
			}
		}
	}

    public override void OnWake(PredefinedEvent evt, float sleepTime)
    {
		// Restores the activated state of each fed placeable that still exists in the world, then
		// configures the feeders the same way OnActivateStage does.
		for (int i = 0; i < activatedPlaceables.Length; i++)
		{
			if (activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0)
			{
				Placeable placeable = evt.world.GetPlaceable(activatedPlaceables[i].x, activatedPlaceables[i].y);
				if (placeable != null)
					placeable.OnPredefinedEventActivate(evt);
			}
		}

		SetupFeeders(evt);
	}

    public override void OnActivateStage(PredefinedEvent evt)
    {
		SetupFeeders(evt);
	}

	/// <summary>
	/// Walks every placeable in the rectangle given by the event position and its data width and
	/// height, and gives each ItemFeeder with the target nameTag the resource, item GUID and charge
	/// count; placeables whose script is not an ItemFeeder are skipped.
	/// </summary>
	private void SetupFeeders(PredefinedEvent evt)
    {
		Debug.Log("Feeding recipe :"+resource+":"+itemGUID+":"+chargesRequired);
		evt.world.GetPlaceablesInAreaStep(evt.GetPosition().x, evt.GetPosition().y, evt.data.width, evt.data.height, (Placeable placeable) => {
			if (placeable.NameTag == targetName)
			{
				ItemFeeder feeder = placeable.script as ItemFeeder;
				if (feeder != null)
					feeder.SetInput(resource, itemGUID, chargesRequired);
			}
		});
	}

	public override void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter)
    {
		// Progress is decided only when the role is not client; clients learn it from the state
		// packet.
		if (gc.net.IsClient)
			return;

		if (gameEvt == PredefinedEventGameEvents.PlaceableFed)
		{
			Placeable placeable = (Placeable)parameter;
			if (placeable.NameTag == targetName)
			{
                // A placeable that is already recorded is ignored, so feeding it again does not
                // count twice.
                for (int i = 0; i < activatedPlaceables.Length; i++)
                {
                    if (activatedPlaceables[i].x == placeable.area[0].x && activatedPlaceables[i].y == placeable.area[0].y)
                        return;
                }

                placeable.OnPredefinedEventActivate(evt);
                // The anchor goes into the first (0,0) slot; if no slot is left it is not
                // recorded, but targets still drops.
                for (int i = 0; i < activatedPlaceables.Length; i++)
                {
                    if (activatedPlaceables[i].x == 0 && activatedPlaceables[i].y == 0)
                    {
                        activatedPlaceables[i] = placeable.area[0];
                        break;
                    }
                }


                // The stage advances at exactly 0, otherwise a server pushes the new state; for
                // example, with targets 3 the third distinct feeding advances the stage.
                targets--;
                if (targets == 0)
                    evt.AdvanceStage();
                else if (gc.net.IsServer)
                    evt.SendStateUpdate();
            }
        }
    }

	public override string GetGoal(PredefinedEvent evt)
    {
		// When set, the override replaces all progress text.
		if (goalOverride != string.Empty)
			return goalOverride;

		if (targetData == null)
			return "Invalid goal";

		// With requiredTargets 3 and targets 1 this reads (2/3); without a requirement,
		// totalTargets 5 and targets 2 read (3/5). Mathf.Max keeps the count from going below 0.
		if(requiredTargets != 0)
			return " ("+Mathf.Max(requiredTargets - targets, 0) + "/" + requiredTargets + ") Find the "+targetData.name+" and Feed it.";
		else
			return " (" + (totalTargets - targets) + "/" + totalTargets + ") Find the " + targetData.name + " and Feed it.";
	}

}
