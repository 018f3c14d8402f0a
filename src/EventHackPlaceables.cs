/*
 * Runs a predefined event stage in which players must hack placeables with a given nameTag inside
 * the event area. OnInit reads the stage fields and sizes the record of hacked placeables, and
 * three getters pass the hack time, difficulty and nameTag on to the hacking game. On the server,
 * OnGameEvent records each newly hacked placeable and counts down until the stage advances. The
 * state packet methods copy the record and counters to clients, and OnSave and OnLoad persist the
 * record.
 */
using UnityEngine;
using System.Linq;
using Lidgren.Network;


[FactoryAttribute("PredefinedEvents", "EventHackPlaceables")]
[PEStageField("targetGUID", PredefinedEventFieldType.StringField, true, "The placeables guid that needs to be hacked.")]
[PEStageField("totalTargets", PredefinedEventFieldType.IntField, true, "Total valid placeables within the PEs space.")]
[PEStageField("targetName", PredefinedEventFieldType.StringField, true, "The placeable 'nameTag' of the placable that needs to be hacked.")]
[PEStageField("requiredTargets", PredefinedEventFieldType.IntField, false, "The amount of required placeable hacks out of the total.")]
[PEStageField("hackTime", PredefinedEventFieldType.IntField, true, "Amount of time to complete the hacking game.")]
[PEStageField("hackDifficulty", PredefinedEventFieldType.IntField, true, "Diffculity level of the hacking game.")]
public class EventHackPlaceables : PredefinedEventStageScript {

	string targetName = string.Empty;
	string targetGUID = string.Empty;
	PlaceableData targetData;
	int requiredTargets = 0;
	int totalTargets = 0;
	int targets = 0;
	int hackTime = 0;
	int hackDifficulty = 0;
	/// <summary>
	/// The anchor tiles of hacked placeables, one slot per possible target; a slot still at (0,0)
	/// counts as unused.
	/// </summary>
	Point[] hackedPlaceables;

	public override void OnInit(PredefinedEvent evt)
	{
		targetName = evt.GetCurrentStage().GetStringField("targetName");
		targetGUID = evt.GetCurrentStage().GetStringField("targetGUID");
		totalTargets = evt.GetCurrentStage().GetIntField("totalTargets");
		hackDifficulty = evt.GetCurrentStage().GetIntField("hackDifficulty");
		hackTime = evt.GetCurrentStage().GetIntField("hackTime");
		requiredTargets = evt.GetCurrentStage().GetIntField("requiredTargets");

		// Sized before requiredTargets can lower the count, so every possible target has a slot.
		hackedPlaceables = new Point[totalTargets];
		targets = totalTargets;
        // For example, totalTargets 4 with requiredTargets 2 gives targets 2, while
        // requiredTargets 0, or any value of 4 or more, leaves targets at 4.
        if (requiredTargets != 0 && requiredTargets < targets)
        {
            totalTargets = Mathf.Max(totalTargets, requiredTargets);
            targets = requiredTargets;
        }

		if (totalTargets == 0)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid totalTargets  field");
		if (targetName == string.Empty)
			Debug.LogError("Predefined Event : " + evt.data.guid + " does not define a valid targetName  field");
		// Only a missing targetGUID skips the database lookup; the other checks just log.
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

	}

	/// <summary>
	/// Returns the hackDifficulty stage field exactly as OnInit read it.
	/// </summary>
	public int GetHackDifficulty()
    {
		return hackDifficulty;
	}

	public int getHackTime()
    {
		return hackTime;
	}

	public string GetHackName()
    {
		return targetName;
	}

    /// <summary>
    /// Writes in the order OnReceiveStatePacket reads: three byte counters, a byte slot count, then
    /// one x,y ushort pair per slot.
    /// </summary>
    public override void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg)
    {
		msg.Write((byte)requiredTargets);
		msg.Write((byte)totalTargets);
		msg.Write((byte)targets);
		msg.Write((byte)hackedPlaceables.Length);
		for(int i = 0; i < hackedPlaceables.Length; i++)
        {
			msg.Write((ushort)hackedPlaceables[i].x);
			msg.Write((ushort)hackedPlaceables[i].y);
        }

	}

    public override void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg)
    {
		requiredTargets = msg.ReadByte();
		totalTargets = msg.ReadByte();
		targets = msg.ReadByte();

		// The array is rebuilt from the packet, and each hacked placeable (not the unused (0,0)) is
		// activated again on the client.
		hackedPlaceables = new Point[msg.ReadByte()];

		for(int i = 0; i < hackedPlaceables.Length; i++)
        {
			hackedPlaceables[i] = new Point(msg.ReadUInt16(), msg.ReadUInt16());
			Placeable placeable = evt.world.GetPlaceable(hackedPlaceables[i].x, hackedPlaceables[i].y);
			if (placeable != null && (hackedPlaceables[i].x != 0 || hackedPlaceables[i].y != 0))
				placeable.OnPredefinedEventActivate(evt);
		}
	}

	/// <summary>
	/// Only unhacked placeables carrying targetName are marked; hacked ones and non-placeables get
	/// no marker.
	/// </summary>
	public override bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker)
    {
		Placeable placeable = marker as Placeable;
		if (placeable == null)
			return false;

		if (hackedPlaceables == null)
			return false;

		for(int i = 0; i < hackedPlaceables.Length; i++)
        {
			if (hackedPlaceables[i].x == placeable.area[0].x && hackedPlaceables[i].y == placeable.area[0].y)
				return false;
        }

		return placeable.NameTag == targetName;
    }

	/// <summary>
	/// Only the anchors are stored; targets is rebuilt from them on load.
	/// </summary>
	public override void OnSave(PredefinedEvent evt, CustomData data)
    {
		data.set("hackedPlaceables", hackedPlaceables);
	}

	public override void OnLoad(PredefinedEvent evt, CustomData data)
    {
		// The remaining count comes from the saved slots other than (0,0). If nothing was saved, the array
		// becomes empty so later loops do not hit null.
		if(data.get("hackedPlaceables", out hackedPlaceables))
        {
            for (int i = 0; i < hackedPlaceables.Length; i++)
            {
				if (hackedPlaceables[i].x != 0 || hackedPlaceables[i].y != 0)
					targets--;
			}
		}
        else
            hackedPlaceables = new Point[0];
	}

    /// <summary>
    /// Restores the activated look of each hacked placeable found in the world; no feeders or other
    /// scripts are reconfigured here.
    /// </summary>
    public override void OnWake(PredefinedEvent evt, float sleepTime)
    {
		for (int i = 0; i < hackedPlaceables.Length; i++)
		{
			if (hackedPlaceables[i].x != 0 || hackedPlaceables[i].y != 0)
			{
				Placeable placeable = evt.world.GetPlaceable(hackedPlaceables[i].x, hackedPlaceables[i].y);
				if (placeable != null)
					placeable.OnPredefinedEventActivate(evt);
			}
		}
	}

    public override void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter)
    {

		// Clients return at once, because the server keeps the hack tally and sends it out.
		if (gc.net.IsClient)
			return;

        if (gameEvt == PredefinedEventGameEvents.HackedPlaceable)
        {
			Placeable placeable = (Placeable)parameter;
			if (placeable.NameTag == targetName)
			{
                // Each placeable is recognised by its area[0] tile, so a second hack of the same
                // one returns here.
                for (int i = 0; i < hackedPlaceables.Length; i++)
                {
                    if (hackedPlaceables[i].x == placeable.area[0].x && hackedPlaceables[i].y == placeable.area[0].y)
                        return;
                }

                placeable.OnPredefinedEventActivate(evt);
                // Stores the anchor in the first free (0,0) slot.
                for (int i = 0; i < hackedPlaceables.Length; i++)
                {
                    if (hackedPlaceables[i].x == 0 && hackedPlaceables[i].y == 0)
                    {
                        hackedPlaceables[i] = placeable.area[0];
                        break;
                    }
                }


                // The stage advances at exactly 0; for any other value a server sends the state,
                // for example with 2 hacks left after the first of 3.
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

		if (targetData == null)
			return "Invalid goal";

		// For example, requiredTargets 2 and targets 1 show (1/2); with no requirement,
		// totalTargets 4 and targets 4 show (0/4).
		if(requiredTargets != 0)
            return " (" + Mathf.Max(requiredTargets - targets, 0) + "/" + requiredTargets + ") Find the " + targetData.name + " and Hack it at a prescribed difficulty.";
		else
            return " (" + (totalTargets - targets) + "/" + totalTargets + ") Find the " + targetData.name + " and Hack it at a prescribed difficulty.";
    }

}
