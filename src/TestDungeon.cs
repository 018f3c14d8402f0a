/*
 * Builds a dungeon as a tree of rooms picked at random from the dungeon data, then runs its
 * lever-and-gate logic during play. Generation groups the room pool by type, grows the tree
 * outward from the root, puts each required room in place of a matching room that was generated,
 * and turns one of the deepest rooms into the exit before it calls the ready callback. During
 * play, a "TryGate" message from a lever room counts toward the nearest gate room above it, and
 * once enough levers are counted, all DungeonGate placeables in that room's world open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[FactoryAttribute("Dungeons", "TestDungeon")]
public class TestDungeon : DungeonScript {

    /// <summary>
    /// Open branches: up by doorCount - 2 for each room with three or more doors, down by one for
    /// each dead end. GenerateRooms adds it to the room count to cut down new branches as the room
    /// cap gets close.
    /// </summary>
    int branches = 0;
    /// <summary>
    /// The room pool grouped by type. Unique rooms are removed from these lists once they are
    /// picked, so they can be chosen only once.
    /// </summary>
    Dictionary<RoomType, List<RoomInfo>> roomsByType = new Dictionary<RoomType, List<RoomInfo>>();

    public override void Generate(Dungeon dungeon, DungeonRoom rootRoom, OnDungeonReady onDungeonReady) {
        this.GenerateDungeon(dungeon, rootRoom, onDungeonReady);
    }

    void GenerateDungeon(Dungeon dungeon, DungeonRoom rootRoom, OnDungeonReady onDungeonReady) {

        // Put all rooms in the dungeon into location //
        foreach(RoomInfo room in dungeon.Data.rooms) {

            // Get list if it exists, otherwise create //
            List<RoomInfo> roomsOfType;
            if(roomsByType.ContainsKey(room.roomType)) {
                roomsOfType = roomsByType[room.roomType];
            } else {
                roomsOfType = new List<RoomInfo>();
                roomsByType.Add(room.roomType, roomsOfType);
            }

            // Add to existing list //
            roomsOfType.Add(room);
        }

        // Start generating from root //
        Debug.Log("STARTING GENERATION");
        // Generation starts at depth 0 outside lever mode; the root is the first parent.
        this.GenerateRooms(dungeon, rootRoom, false);
        Debug.Log("ENDING GENERATION");

        // Required rooms go in only after the whole tree exists, because their places depend on
        // its shape.
        ReplaceAddRequired(dungeon, rootRoom);

        AddExitRoom(dungeon, rootRoom);

        // Invoke ready callback //
        onDungeonReady.Invoke(dungeon.ID);
    }

    /// <summary>
    /// Picks a room of the given type that is not the parent's own room, has a door count between
    /// minDoor and maxDoor inclusive, is not a required room, and has a minimum depth no greater
    /// than depth. The type must have an entry in roomsByType.
    /// </summary>
    RoomInfo GetRandomByType(Dungeon dungeon, DungeonRoom parent, RoomType roomType, int depth, int minDoor = 1, int maxDoor = 10) {

        // Pull all valid rooms from the type list //
        List<RoomInfo> roomsOfType = roomsByType[roomType];
        List<RoomInfo> validRooms = new List<RoomInfo>();
        for(int i = 0; i < roomsOfType.Count; i++) {
            if(parent != null && parent.roomInfo == roomsOfType[i]) continue; // Prevent same room 

            if(roomsOfType[i].doorCount < minDoor || roomsOfType[i].doorCount > maxDoor) continue; // Door filter

            if(!roomsOfType[i].required && depth >= roomsOfType[i].minDepth) {
                validRooms.Add(roomsOfType[i]);
            }
        }

        // The pick uses the dungeon's own random generator, so the same seed gives the same
        // layout.
        RoomInfo selected = validRooms[dungeon.rand.Next(0, validRooms.Count)];
        
        if(selected.unique) {
            roomsOfType.Remove(selected);
        }

        return selected;
    }

    void ReplaceAddRequired(Dungeon dungeon,DungeonRoom root) {
        List<RoomInfo> requiredRooms = new List<RoomInfo>();

        // Add all required rooms to their own list //
        foreach(RoomInfo room in dungeon.Data.rooms) {
            if(room.required) {
                requiredRooms.Add(room);
            }
        }

        if(requiredRooms.Count == 0) return;

        foreach(RoomInfo room in requiredRooms) {
            DungeonRoom replaceable = null;
            // Each required room takes over a generated room with the same type and door count, so
            // the links from the tree still fit.
            LocateReplaceable(room, dungeon, ref replaceable);
            if(replaceable != null) {
                // Only the room data is swapped; the room's place in the tree and its depth stay
                // the same.
                replaceable.roomInfo = room;
            } else {
                Debug.LogError("Unable to find replaceable room for: " + room.worldFileName);
            }
        }
    }

    void AddExitRoom(Dungeon dungeon, DungeonRoom root) {
        // A candidate must sit at the deepest depth and must not be a required room.
        int maxDepth = dungeon.DeepestRoom.depth;
        List<byte> deepestIndices = new List<byte>();
        
        for(int i = 0;i < dungeon.rooms.Count;i++) {
            if(dungeon.rooms[(byte)i].depth == maxDepth && !dungeon.rooms[(byte)i].roomInfo.required) {
                deepestIndices.Add((byte)i);
            }
        }

        // One candidate gets the exit directly; with none the deepest room does, even if it is a
        // required room.
        if(deepestIndices.Count <= 1) { // if only one deepest room, it is not random
            (deepestIndices.Count == 1 ? dungeon.rooms[deepestIndices[0]] : dungeon.DeepestRoom).roomInfo = new RoomInfo() {
                worldFileName = dungeon.Data.exitRoom,
                doorCount = 2,
                roomType = RoomType.Exit
            };
        } else { // if more than one deepest room, it is random

            // Several deepest candidates: one is picked at random. The exit data always has two
            // doors and type Exit.
            int index = dungeon.rand.Next(0, deepestIndices.Count);
            dungeon.rooms[deepestIndices[index]].roomInfo = new RoomInfo() {
                worldFileName = dungeon.Data.exitRoom,
                doorCount = 2,
                roomType = RoomType.Exit
            };
        }
    }

    void LocateReplaceable(RoomInfo requiredRoom, Dungeon dungeon, ref DungeonRoom replaceable) {
        List<byte> indices = new List<byte>();
        
        // Locate possible rooms //
        for(int i = 0; i < dungeon.rooms.Count; i++) {
            // A room qualifies only if it is not already required, matches type and door count
            // exactly, and is at least as deep as the required room's minimum depth.
            if(!dungeon.rooms[(byte)i].roomInfo.required &&
               dungeon.rooms[(byte)i].roomInfo.roomType == requiredRoom.roomType &&
               dungeon.rooms[(byte)i].roomInfo.doorCount == requiredRoom.doorCount &&
               dungeon.rooms[(byte)i].depth >= requiredRoom.minDepth) {
                indices.Add((byte)i);
            }
        }

        // Return null if no valid rooms //
        if(indices.Count == 0) {
            replaceable = null;
            return;
        }

        // Return if only one room and no random needed //
        if(indices.Count == 1) {
            replaceable = dungeon.rooms[indices[0]];
            return;
        }

        // More than one valid room, randomize choice //
        int index = dungeon.rand.Next(0, indices.Count);
        replaceable = dungeon.rooms[indices[index]];
    }

    /// <summary>
    /// Adds doorCount - 1 children to each room; a room with 3 doors gets 2. In lever mode a gate
    /// room gets doorCount - 2 lever branches plus one path onward. Depth is raised on entry, so
    /// the root's children are at depth 1.
    /// </summary>
    void GenerateRooms(Dungeon dungeon, DungeonRoom parent, bool creatingLevers, int depth = 0) {

        // Increase depth //
        depth++;

        // Handle Gate generation //
        if(parent != null && parent.roomInfo.roomType == RoomType.Gate && creatingLevers) {
            
            // Create paths from lever rooms //
            for(int i = 0;i < parent.roomInfo.doorCount-2; i++) {
                // We are done, add dead end lever //
                if(dungeon.RoomCount > dungeon.Data.maxRooms || depth > dungeon.Data.maxDepth - 1) {
                    // At the room or depth limit, each lever branch ends right away in a lever
                    // room.
                    dungeon.AddRoom(parent, GetRandomByType(dungeon, parent, RoomType.Lever, depth));
                    continue;
                }

                DungeonRoom room = dungeon.AddRoom(parent, GetRandomByType(dungeon, parent, RoomType.Room, depth));
                GenerateRooms(dungeon, room, true,depth);
            }

            // Create path to gate open //
            DungeonRoom gate = dungeon.AddRoom(parent, GetRandomByType(dungeon, parent, RoomType.Room, depth));
            GenerateRooms(dungeon, gate, false,depth);
            return;
        }

        // Handle normal room generation //
        bool hasCreatedGate = false;
        // Reads the parent without a null check, so only the gate branch above could handle a null
        // parent.
        int doorCount = parent.roomInfo.doorCount;
        for(int i = 0;i < doorCount-1;i++) {
            
            // Check if we are done //
            bool isGate = !creatingLevers && !hasCreatedGate && dungeon.rand.NextDouble() > 0.8 
                 && roomsByType.ContainsKey(RoomType.Gate);

            int maxAllowedDepth = dungeon.Data.maxDepth-1;
            // A gate needs two spare levels for its lever paths: with maxDepth 10 a normal room
            // may go on to depth 9, but a gate only to depth 7.
            if(isGate) maxAllowedDepth -= 2;

            if(dungeon.RoomCount > dungeon.Data.maxRooms || depth > maxAllowedDepth ) {

                // In lever mode the first door at the limit is the lever; the others get plain end
                // rooms.
                if(creatingLevers && i == 0) {
                    dungeon.AddRoom(parent, GetRandomByType(dungeon, parent, RoomType.Lever, depth));
                } else {
                    dungeon.AddRoom(parent, GetRandomByType(dungeon, parent, RoomType.End, depth));
                }
                branches--;
                continue;
            } else if(isGate) { // Add gate, or end if unable to place
                RoomInfo info = GetRandomByType(dungeon, parent, RoomType.Gate, depth);
                DungeonRoom gate = dungeon.AddRoom(parent, info);
                // A gate with 4 doors needs 4 - 2 = 2 levers, the same count as the lever branches
                // made for it.
                gate.customData.add("gateRequired", info.doorCount - 2);
                gate.customData.add("gateLevels", 0);
                GenerateRooms(dungeon, gate, true,depth);
                hasCreatedGate = true;
            } else {

                // Select random room, limiting open branches near the room cap //
                int stacked = dungeon.RoomCount;
                int projected = stacked + branches;
                RoomInfo info = null;
                // With maxRooms 30, 20 rooms and 6 open branches the projection is 26 > 25, so
                // only rooms with one or two doors are allowed; otherwise rooms near the root need
                // at least three doors and deeper rooms at least two.
                if(projected > dungeon.Data.maxRooms - 5) {
                    info = GetRandomByType(dungeon, parent, RoomType.Room, depth, 1, 2);
                } else if(depth < 3) {
                    info = GetRandomByType(dungeon, parent, RoomType.Room, depth, 3, 10);
                } else {
                    info = GetRandomByType(dungeon, parent, RoomType.Room, depth, 2, 10);
                }

                if(info.doorCount > 2) {
                    branches += info.doorCount - 2;
                } else if(info.doorCount == 1) {
                    branches--;
                }

                DungeonRoom room = dungeon.AddRoom(parent, info);
                // Only the first child keeps lever mode, so a lever path has one line that leads
                // to a lever.
                GenerateRooms(dungeon, room, creatingLevers && i == 0, depth);
            }
        }
    }

    public override bool ReceiveRoomMessage(Dungeon dungeon, byte roomID, string message) {
        DungeonRoom room = dungeon.getRoom(roomID);

        // Filter TryGate messages //
        if(message == "TryGate") {

            // Make sure gate hasnt opened already //
            if(room.customData.contains("LeverDone")) {
                // Each lever room counts once; a repeat message returns false.
                return false;
            }

            // Add gate open message //
            room.customData.add("LeverDone", true);
            // The lever counts for the gate room its path leads back to.
            DungeonRoom gate = room;
            while(gate != null && !gate.customData.contains("gateRequired")) gate = gate.parent;
            // Walks up the parents to the nearest gate room. Returns true only when this lever
            // opens the gates, and false when no gate room is above it.
            return gate != null && CheckGateUnlocks(gate, true);
        }

        return false;
    }

    public override void EnterRoom(Dungeon dungeon, PlayerEntity player, DungeonRoom room, byte targetDoorID) {
        // Entering a gate room whose lever count is already met opens its gates again without
        // counting a lever.
        CheckGateUnlocks(room, false);

    }

    bool CheckGateUnlocks(DungeonRoom room, bool add) {
        if(room.customData.contains("gateRequired")) {
            int required = 0;
            // If a value is missing it stays 0; with required at 0 the gates open on the first
            // check.
            room.customData.get<int>("gateRequired", out required);
            int current = 0;
            room.customData.get<int>("gateLevels", out current);

            if(add) {
                current++;
                room.customData.set("gateLevels", current);
            }

            // For example, with required 2 the first lever leaves the count at 1 and nothing
            // opens, and the second makes it 2, which opens the gates.
            if(current >= required) {
                EdgeAlternateWorld world = EGame.i.getWorldByID(room.worldID) as EdgeAlternateWorld;

                if(world != null) {
                    // Opens every DungeonGate in that room's world, not only one gate.
                    List<DungeonGate> gates = world.placeableLayer.GetPlaceables<DungeonGate>();
                    foreach(var gate in gates) {
                        gate.Open = true;
                    }
                    // Returns false when the world is not an EdgeAlternateWorld, even if the count
                    // is met.
                    return true;
                }
            }
        }

        return false;
    }

}
