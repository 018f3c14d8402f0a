/*
 * A predefined event stage that waits for enough placeables carrying a given name tag to be
 * activated, then advances; if no player remains in the event area first, it blows the area up.
 * OnInit reads the stage fields. On the server, OnGameEvent records each newly activated
 * placeable's origin tile in activatedPlaceables, counts targets down, sends a state update and
 * advances at zero. State packets, OnLoad and OnWake rebuild that record and replay the
 * activations. OnUpdate plays a tick sound and checks for players on its own timers; once none
 * remain it unlocks tiles and keeps spawning explosions that, on the server, destroy tiles and
 * placeables until boomLength expires. OnDeactivateStage removes the spawned explosion objects.
 */
using UnityEngine;
using Lidgren.Network;
using System.Collections.Generic;

[Factory("PredefinedEvents", "EventActivateOrBoom")]
[PEStageField("requiredTargets", PredefinedEventFieldType.IntField, false, "The amount of required placeable activations out of the total.")]
[PEStageField("targetGUID", PredefinedEventFieldType.StringField, true, "The placeables guid that needs to be activated.")]
[PEStageField("targetName", PredefinedEventFieldType.StringField, true, "The placeable 'nameTag' of the placable that needs to be activated.")]
[PEStageField("totalTargets", PredefinedEventFieldType.IntField, true, "Total valid placeables within the PEs space.")]
public class EventActivateOrBoom : PredefinedEventStageScript {
    PlaceableData targetData;
    string targetName = string.Empty;
    string targetGUID = string.Empty;
    int requiredTargets;
    int totalTargets;
    /// <summary>
    /// Activations still needed before the stage advances; OnInit sets it from the target counts.
    /// </summary>
    int targets;
    /// <summary>
    /// Origin tiles of activated placeables, one slot per total target; (0,0) marks an empty slot.
    /// </summary>
    Point[] activatedPlaceables;

    DynamicPointLight lastLight;
    System.Random random = new System.Random();
    Timer boomTimer = new Timer(0.1f);
    Timer boomLength = new Timer(6);

    GameObject explosionPrefab;
    List<GameObject> explosions = new List<GameObject>();
    
    /// <summary>
    /// Switches OnUpdate from watching for players to the explosion phase; nothing here sets it
    /// back.
    /// </summary>
    bool playersLeft;
    Timer checkTime = new Timer(1);
    Timer tickTimer = new Timer(0.5f);

    public EventActivateOrBoom() { }

    public override void OnInit(PredefinedEvent evt) {
        targetName = evt.GetCurrentStage().GetStringField("targetName");
        targetGUID = evt.GetCurrentStage().GetStringField("targetGUID");
        totalTargets = evt.GetCurrentStage().GetIntField("totalTargets");
        requiredTargets = evt.GetCurrentStage().GetIntField("requiredTargets");
        // Every slot starts as (0,0), which the rest of the class treats as empty.
        activatedPlaceables = new Point[totalTargets];

        targets = totalTargets;
        // targets becomes requiredTargets only when that is set and below the total, e.g. 5 total
        // with 3 required gives 3; with requiredTargets 0 all 5 are needed.
        if (requiredTargets != 0 && requiredTargets < targets) {
            if (requiredTargets > totalTargets) {
                totalTargets = requiredTargets;
            }
            targets = requiredTargets;
        }

        // A missing field is logged, but initialization carries on.
        if (totalTargets == 0) {
            Debug.LogError("[Predefined Event]: EventActivateOrBoom requires \"totalTargets\" field set. [peGUID:" + evt.data.guid + "]");
        }
        if (targetName == string.Empty) {
            Debug.LogError("[Predefined Event]: EventActivateOrBoom requires \"targetName\" field set. [peGUID:" + evt.data.guid + "]");
        }
        if (targetGUID == string.Empty) {
            Debug.LogError("[Predefined Event]: EventActivateOrBoom requires \"targetGUID\" field set. [peGUID:" + evt.data.guid + "]");
        }
        else {
            targetData = EGame.i.getDatabase().getTangible<PlaceableData>(targetGUID);
            if(targetData == null) {
                Debug.LogError("[Predefined Event]: EventActivateOrBoom assigned to generate placeable is null! [peGUID:" + evt.data.guid + "] [targetGUID:" + targetGUID);
            }
        }
        // The prefab load is queued on the main thread through ThreadEvents.Main, so
        // explosionPrefab is null until that runs.
        ThreadEvents.Main(() => {
            explosionPrefab = Resources.Load<GameObject>("SPARKS");
        });
    }

    public override void OnUpdate(PredefinedEvent evt) {
        if (!playersLeft) {

            // The tick sound plays at the centre of the event area each time tickTimer expires.
            if(tickTimer.expired()) {
                tickTimer.reset();
                gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("casino_timer"), 
                    new Vector2(evt.GetPosition().x + (evt.GetSize().x / 2f), evt.GetPosition().y + (evt.GetSize().y / 2f)));
            }

            // The player scan runs only when checkTime has expired, not on every update.
            if(!checkTime.expired()) {
                return;
            }
            checkTime.reset();

            int x = evt.GetPosition().x;
            int y = evt.GetPosition().y;
            int sx = evt.GetSize().x;
            int sy = evt.GetSize().y;
            bool hasPlayersInside = false;
            evt.world.getEntitiesInAreaStep(x, y, sx, sy, delegate (Entity entity) {
                // Only a player counts here; returning false stops the area
                // scan.
                if(entity.entityTypeID == EntityType.Player) {
                    hasPlayersInside = true;
                    return false;
                }
                return true;
            });

            // With no player left, the stage enters the explosion phase, starts boomLength and
            // forces tiles to unlock.
            if(!hasPlayersInside) {
                playersLeft = true;
                boomLength.reset();
                evt.SetForceUnlockTile(true);
            }

        }
        else {
            if(boomLength.expired()) {
                evt.AdvanceStage();
                return;
            }

            // One explosion is spawned each time boomTimer expires, at a random point inside the
            // event area.
            if(!boomTimer.expired()) {
                return;
            }
            boomTimer.reset();

            int x = evt.GetPosition().x;
            int y = evt.GetPosition().y;
            int sx = evt.GetSize().x;
            int sy = evt.GetSize().y;

            if (lastLight != null) {
                evt.world.nLighting.RemoveLightSource(lastLight);
                lastLight = null;
            }

            int rx = x + (int)(sx * random.NextDouble());
            int ry = y + (int)(sy * random.NextDouble());
            explosions.Add((GameObject)UnityEngine.Object.Instantiate(explosionPrefab, new Vector3(rx, ry, 0), Quaternion.identity));
            gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("a_bomb_boom"), new Vector2(rx, ry));

            // Clients only show the effect and play the sound; the tile and placeable damage below
            // runs only when not a client.
            if (gc.net.IsClient) {
                return;
            }
            // Damage all the things
            TerrainType tempTT = TerrainType.Empty;
            // Counts of broken tiles indexed by TerrainType cast to int; the foreground and
            // background of every tile in the circle that lies inside the event rectangle are
            // counted.
            int[] tilesBroken = new int[81];

            evt.world.foreachTileCircle(rx, ry, 5, delegate (int cx, int cy) {
                if (evt.GetRect().Contains(new Vector2(cx, cy))) {
                    tempTT = evt.world.GetForeground(cx, cy);
                    tilesBroken[(int)tempTT]++;
                    tempTT = evt.world.GetBackground(cx, cy);
                    tilesBroken[(int)tempTT]++;
                    evt.world.DoDamageTile(true, TileDamageType.PermaBlast, false, 1000, cx, cy, true, true);
                    evt.world.DoDamageTile(false, TileDamageType.PermaBlast, false, 1000, cx, cy, true, true);
                    Placeable p = evt.world.GetPlaceable(cx, cy);
                    if (p != null) {
                        bool rec = false;
                        // With about a 25% chance the placeable's recoverable flag is passed on
                        // removal; otherwise false is passed.
                        if (random.NextDouble() > 0.75) {
                            rec = p.data.recoverable;
                        }
                        evt.world.placeableLayer.RemovePlaceable(p, true, rec);
                    }
                };
            });

            // With about a 25% chance, each editable terrain type other than index 0 that was
            // broken at least once drops one WorldItem at the blast point. Its GUID is "tile_"
            // plus the lower-case type name, and its Charges equal the count, so 12 broken tiles
            // of one type give one item with 12 charges.
            if (random.NextDouble() > 0.75) {
                // Spawn WorldItems
                for (int i = 1; i < tilesBroken.Length; i++) {
                    if (!TileRules.IsEditable((TerrainType)i)) {
                        continue;
                    }
                    if (tilesBroken[i] > 0) {
                        TerrainType tt = (TerrainType)i;
                        WorldItem.CreateWorldItem(rx, ry, evt.world, new Item() { TangibleGUID = "tile_" + tt.ToString().ToLower(), Charges = tilesBroken[i] });
                    }
                }
            }
        }
    }

    public override void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg) {
        // Counts are written as single bytes, and each point as two ushorts after a one-byte
        // length; OnReceiveStatePacket reads them back in this order.
        msg.Write((byte)requiredTargets);
        msg.Write((byte)totalTargets);
        msg.Write((byte)targets);
        if(activatedPlaceables == null) {
            Debug.LogError("[Predefined Event]: Activated placeables tracker null. [peGUID:" + evt.data.guid);
        }
        msg.Write((byte)activatedPlaceables.Length);
        for (int i = 0; i < activatedPlaceables.Length; i++) {
            msg.Write((ushort)activatedPlaceables[i].x);
            msg.Write((ushort)activatedPlaceables[i].y);
        }
    }

    public override void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg) {
        requiredTargets = msg.ReadByte();
        totalTargets = msg.ReadByte();
        targets = msg.ReadByte();
        // The array is rebuilt from the packet, and each listed placeable (not the unused (0,0))
        // has its activation replayed on this client.
        activatedPlaceables = new Point[msg.ReadByte()];
        for (int i = 0; i < activatedPlaceables.Length; i++) {
            activatedPlaceables[i] = new Point(msg.ReadUInt16(), msg.ReadUInt16());
            Placeable p = evt.world.GetPlaceable(activatedPlaceables[i].x, activatedPlaceables[i].y);
            if(p != null && (activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0)) {
                p.OnPredefinedEventActivate(evt);
            }
        }

    }

    /// <summary>
    /// A marker counts only if it is a placeable whose name tag matches and whose origin tile is
    /// not already recorded as activated.
    /// </summary>
    public override bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker) {
        Placeable p = marker as Placeable;
        if (p == null) {
            return false;
        }
        if(activatedPlaceables == null) {
            return false;
        }
        for(int i = 0; i < activatedPlaceables.Length; i++) {
            if(activatedPlaceables[i].x == p.area[0].x && activatedPlaceables[i].y == p.area[0].y) {
                return false;
            }
        }
        return p.NameTag == targetName;
    }

    public override void OnSave(PredefinedEvent evt, CustomData data) {
        data.set("activatedPlaceables", activatedPlaceables);        
    }

    /// <summary>
    /// Counts down from the targets value set in OnInit; the unused point (0,0) is not counted.
    /// </summary>
    public override void OnLoad(PredefinedEvent evt, CustomData data) {
        // If no array was saved, the one from OnInit stays and targets is unchanged.
        if (data.get<Point[]>("activatedPlaceables", out activatedPlaceables)) {
            for (int i = 0; i < activatedPlaceables.Length; i++) {
                if(activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0) {
                    targets--;
                }
            }
        }
    }

    /// <summary>
    /// Re-applies the activation to each recorded placeable that still exists, skipping empty (0,0)
    /// slots.
    /// </summary>
    public override void OnWake(PredefinedEvent evt, float sleepTime) {
        for (int i = 0; i < activatedPlaceables.Length; i++) {
            if (activatedPlaceables[i].x != 0 || activatedPlaceables[i].y != 0) {
                Placeable p = evt.world.GetPlaceable(activatedPlaceables[i].x, activatedPlaceables[i].y);
                if (p != null) {
                    p.OnPredefinedEventActivate(evt);
                }
            }
        }
    }

    /// <summary>
    /// Only the server (non-client) records activations; clients learn of them through state
    /// packets.
    /// </summary>
    public override void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter) {
        if (gc.net.IsClient) {
            return;
        }
        if (gameEvt == PredefinedEventGameEvents.ActivatedPlaceable) {
            Placeable p = ((Placeable)parameter);
            if (p.NameTag == targetName) {
                // Verifies this is a new placeable
                bool alreadyActivated = false;
                for (int i = 0; i < activatedPlaceables.Length; i++) {
                    if (activatedPlaceables[i].x == p.area[0].x && activatedPlaceables[i].y == p.area[0].y) {
                        alreadyActivated = true;
                        break;
                    }
                }
                if (alreadyActivated) {
                    return;
                }

                p.OnPredefinedEventActivate(evt);

                // The origin goes into the first empty slot; if none is free, nothing is stored
                // but targets is still decremented.
                for (int i = 0; i < activatedPlaceables.Length; i++) {
                    if (activatedPlaceables[i].x == 0 && activatedPlaceables[i].y == 0) {
                        activatedPlaceables[i] = p.area[0];
                        break;
                    }
                }
                targets--;
                evt.SendStateUpdate();
                if (targets == 0) {
                    evt.AdvanceStage();
                }
            }
        }

    }

    /// <summary>
    /// Shows activated/needed, e.g. requiredTargets 3 with targets 1 gives "2/3". The count is
    /// clamped at 0 when a requirement is set, and the text is empty without target data.
    /// </summary>
    public override string GetGoal(PredefinedEvent evt) {
        if(targetData == null) {
            return "";
        }
        if(requiredTargets != 0) {
            return "Goal: " + Mathf.Max((requiredTargets - targets), 0) + "/" + requiredTargets + " " + targetData.name + "(s) activated!";
        }
        return "Goal: " + (totalTargets - targets) + "/" + totalTargets + " " + targetData.name + "(s) activated!";
    }

    public override void OnDeactivateStage(PredefinedEvent evt) {
        if(lastLight != null) {
            evt.world.nLighting.RemoveLightSource(lastLight);
            lastLight = null;
        }
        // The explosion objects are destroyed through ThreadEvents.Main, on the main thread.
        ThreadEvents.Main(() => {
            for (int i = 0; i < explosions.Count; i++) {
                UnityEngine.Object.Destroy(explosions[i]);
            }
        });
    }
}
