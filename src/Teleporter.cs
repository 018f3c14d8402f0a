/*
 * Runs a placeable teleporter pad: a looping sound, a name tag with its coordinates, and a UI that
 * lists the other pads and warps the local player to one of them. GetTeleporters and the
 * "teleport" message both list every "Teleporter" and "TeleporterMobile" except this pad, in the
 * same order, so an index from the UI picks the same pad in both. Name changes go out to other
 * peers as a SET_TEXT message, and OnReceiveMessage reads that message back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lidgren.Network;

[FactoryAttribute("Placeables", "Teleporter")]
public class Teleporter : PlaceableScript {

    /// <summary>
    /// The looping activation sound; null until OnPlaced or the first visible update after the
    /// world is ready, and set back to null by OnRemoved.
    /// </summary>
    SoundInstance operatingLoop;
    /// <summary>
    /// Set by OnWorldReady; until then OnVisibleUpdate does not start the sound.
    /// </summary>
    bool loaded = false;

    public override void OnPlaced(PlayerEntity placer) {
        operatingLoop = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(placeable.data.activateSound), placeable.GetPosition());
        operatingLoop.loop = true;

        // The tag is the name plus the centre cut to whole numbers: a centre of (120.7, 45.2)
        // gives "<name> | 120, 45".
        placeable.NameTag = placeable.data.name + " | " + (int)placeable.Middle.x + ", " + (int) placeable.Middle.y;
        Debug.Log("NameTag Changed Locally: "+placeable.NameTag);
        if(gc.net.IsClient) {
            // Byte layout is the command, then the SetNameMessage subtype, then the tag string;
            // OnReceiveMessage reads the last two in that order.
            NetOutgoingMessage msg = gc.net.CreateMessage((byte)PlaceableCommand.SET_TEXT);
            
            msg.Write((byte)CommandCenterMessage.SetNameMessage);
            msg.Write(placeable.NameTag);

            placeable.SendMessage(msg, false);
        }
    }

    public override void OnRemoved() {
        if(operatingLoop != null) {
            operatingLoop.Stop();
            operatingLoop = null;
        }
    }

    public override void OnWorldReady() {
        loaded = true;
    }

    public override void OnVisibleUpdate() {
        if(!placeable.IsDisabled) {
            // While enabled the pad shows its "placed" animation; while disabled it shows "item".
            placeable.currentAnimation = placeable.animations["placed"];
        } else {
            placeable.currentAnimation = placeable.animations["item"];
        }

        // Restarts the loop whenever it is missing once the world is ready, including after
        // OnRemoved has stopped it.
        if(loaded && operatingLoop == null) {
            operatingLoop = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(placeable.data.activateSound), placeable.Middle);
            operatingLoop.loop = true;
        }
    }

    public override bool CanActivate() {
        return true;
    }

    public override void OnActivate(PlayerEntity activator) {
        // Only the local player opens the UI, and only at a valid station that has power and is
        // not disabled.
        if(activator != EGame.i.getLocalPlayer()) return;
        if(!EGame.i.getLocalPlayer().checkStationValid(placeable.data.guid)) return;

        if(!placeable.IsPowered()) {
            return;
        }
        if(!placeable.IsDisabled) {
            UIManager.SendPlaceableMessage(placeable, "activate");
        }
    }

    public override void OnPlayerExit(PlayerEntity player) {
        if(player != EGame.i.getLocalPlayer()) return;
        // Closes the pad's UI and asks for its text to be refreshed when the local player leaves.
        UIManager.SendPlaceableMessage(placeable, "deactivate");
        UIManager.SendPlaceableMessage(placeable, "updatetext");
    }

    public override void OnGUIMessage(string message) {
        string data = string.Empty;

        // Parse out data from string //
        if(message.StartsWith("teleport:")) {
            // "teleport:3" leaves data "3" and message "teleport" for the switch below.
            data = message.Replace("teleport:", string.Empty);
            message = "teleport";
        }

        // Set name message //
        if(message.StartsWith("setname:")) {
            string parsedName = message.Replace("setname:", string.Empty);
            // The typed name replaces the data name, but the coordinates are added again, so a
            // renamed pad still shows where it is.
            placeable.NameTag = parsedName + " | " + (int)placeable.Middle.x + ", " + (int)placeable.Middle.y;
            Debug.Log("NameTag Changed Locally: " + placeable.NameTag);

            if(gc.net.IsClient) {
                NetOutgoingMessage msg = gc.net.CreateMessage((byte)PlaceableCommand.SET_TEXT);

                msg.Write((byte)CommandCenterMessage.SetNameMessage);
                msg.Write(placeable.NameTag);

                placeable.SendMessage(msg, true);
            }

            // A rename stops here and never reaches the switch.
            return;
        }

        switch(message) {
            case "updatetext":
                // Sends the current pad list back to the UI; the ids in it are the indices the
                // "teleport" case expects.
                UIManager.SendPlaceableMessage(placeable, "updatetext", GetTeleporters());
                break;

            case "teleport":
                // The index counts from the list built below, not from either pad list alone.
                int padIndex = int.Parse(data);

                List<Placeable> stationaryPads = EGame.i.GetUniversalPlaceables().GetPlaceables("Teleporter");
                List<Placeable> mobilePads = EGame.i.GetUniversalPlaceables().GetPlaceables("TeleporterMobile");
                List<Placeable> pads = new List<Placeable>();
                if(stationaryPads != null) {
                    for(int i = 0; i < stationaryPads.Count; i++) {
                        // The current pad is left out, so it is never a destination and the
                        // indices stay the same as in GetTeleporters.
                        if(stationaryPads[i].UniqueID != placeable.UniqueID) {
                            pads.Add(stationaryPads[i]);
                        }
                    }
                }
                if(mobilePads != null) {
                    for(int i = 0; i < mobilePads.Count; i++) {
                        if(mobilePads[i].UniqueID != placeable.UniqueID) {
                            pads.Add(mobilePads[i]);
                        }
                    }
                }

                // An index past the end of the list, for example when a pad has been removed since
                // the list was sent, does nothing.
                if(padIndex >= pads.Count) return;
                // The player always lands at the target pad's centre in the overworld.
                EGame.i.WarpEntity(pads[padIndex].Middle, EGame.i.getLocalPlayer(), EGame.i.getOverworld(), false, true);
                break;
        }
    }

    public override void OnReceiveMessage(NetIncomingMessage msg) {
        // The first byte picks the subtype; only SetNameMessage is handled, and its string
        // replaces the tag as it was sent.
        CommandCenterMessage type = (CommandCenterMessage)msg.ReadByte();

        switch(type) {
            case CommandCenterMessage.SetNameMessage:
                placeable.NameTag = msg.ReadString();
                break;
        }

    }

    public override bool IsUniversalPlaceable() {
        return true;
    }

    /// <summary>
    /// Stationary pads come first, then mobile ones, with ids counted from 0 across both lists;
    /// with five other pads the ids run from 0 to 4.
    /// </summary>
    TeleportInfo[] GetTeleporters() {
        int count = 0;
        List<Placeable> stationaryPads = EGame.i.GetUniversalPlaceables().GetPlaceables("Teleporter");
        List<Placeable> mobilePads = EGame.i.GetUniversalPlaceables().GetPlaceables("TeleporterMobile");
        List<TeleportInfo> pads = new List<TeleportInfo>();

        if(stationaryPads != null) {
            for(int i = 0; i < stationaryPads.Count; i++) {
                if(stationaryPads[i].UniqueID != placeable.UniqueID) {
                    pads.Add(new TeleportInfo() { id = count++, name = stationaryPads[i].NameTag, posX = stationaryPads[i].Middle.x, posY = stationaryPads[i].Middle.y });
                }
            }
        }

        if(mobilePads != null) {
            for(int i = 0; i < mobilePads.Count; i++) {
                if(mobilePads[i].UniqueID != placeable.UniqueID) {
                    pads.Add(new TeleportInfo() { id = count++, name = mobilePads[i].NameTag, posX = mobilePads[i].Middle.x, posY = mobilePads[i].Middle.y });
                }
            }
        }

        return pads.ToArray();
    }

    public override string GetHoverText() {
        return placeable.NameTag;
    }
}
