using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The overworld's dungeons by ID and their rooms' worlds. An entrance (a DungeonDoor in the
/// overworld, customData "dungeon": the dungeon's data GUID) makes its dungeon the first time it is
/// used; doors take players from room to room, and a door with no room behind it out again.
/// </summary>
public class DungeonManager
{
	public Dictionary<int, Dungeon> dungeons = new Dictionary<int, Dungeon>();
	private readonly Dictionary<int, EdgeAlternateWorld> worlds = new Dictionary<int, EdgeAlternateWorld>();
	private int nextWorldID = 1000;

	/// <summary>Null when there is none of that ID.</summary>
	public Dungeon GetDungeon(int id)
	{
		Dungeon dungeon;
		return dungeons.TryGetValue(id, out dungeon) ? dungeon : null;
	}

	/// <summary>The room world of that world ID, or null.</summary>
	public EdgeAlternateWorld GetWorld(int worldID)
	{
		EdgeAlternateWorld world;
		return worlds.TryGetValue(worldID, out world) ? world : null;
	}

	/// <summary>A dungeon of that data entered by the entrance: its script lays out its rooms, then their worlds load.</summary>
	public Dungeon CreateDungeon(DungeonData data, Placeable entrance)
	{
		Dungeon dungeon = new Dungeon { ID = dungeons.Count + 1, Data = data, entrance = entrance };
		dungeon.rand = data.seed != 0 ? new System.Random(data.seed) : new System.Random();
		dungeon.script = Factory.Create<DungeonScript>("Dungeons", data.script) ?? new DungeonScript();
		dungeons[dungeon.ID] = dungeon;
		dungeon.script.Generate(dungeon, dungeon.AddRoom(null, data.entry), LoadRooms);
		return dungeon;
	}

	private void LoadRooms(int dungeonID)
	{
		foreach (DungeonRoom room in dungeons[dungeonID].rooms)
		{
			EdgeAlternateWorld world = EdgeDynamicWorld.Load(room.roomInfo.worldFileName) as EdgeAlternateWorld;
			if (world == null)
			{
				Debug.LogError("Dungeon " + dungeonID + ": room " + room.roomInfo.worldFileName + " is not an alternate world");
				continue;
			}
			world.worldID = room.worldID = nextWorldID++;
			world.dungeonID = dungeonID;
			world.roomID = room.roomID;
			room.lootTable = room.roomInfo.lootTable;
			worlds[world.worldID] = world;
		}
	}

	/// <summary>A player uses the entrance: into the entry room of its dungeon (made the first time).</summary>
	public void Enter(Placeable entrance, PlayerEntity player)
	{
		int id;
		Dungeon dungeon = entrance.customData.get("dungeonID", out id) ? GetDungeon(id) : null;
		if (dungeon == null)
		{
			DungeonData data = EGame.i.getDatabase().getTangible<DungeonData>(entrance.customData.getString("dungeon", ""));
			if (data == null)
				return;
			dungeon = CreateDungeon(data, entrance);
			entrance.customData.set("dungeonID", dungeon.ID);
		}
		EnterRoom(dungeon, dungeon.rooms[0], 0, player);
	}

	/// <summary>A player goes through door doorID of the room: into the room behind it, at its door back; out of the dungeon when none is behind it.</summary>
	public void UseDoor(Dungeon dungeon, DungeonRoom room, int doorID, PlayerEntity player)
	{
		DungeonRoom next = doorID == 0 ? room.parent : doorID <= room.children.Count ? room.children[doorID - 1] : null;
		if (next == null)
		{
			dungeon.script.LeaveDungeon(dungeon, player);
			EGame.i.WarpEntity(Feet(dungeon.entrance), player, dungeon.entrance.world, false, true);
		}
		else
			EnterRoom(dungeon, next, doorID == 0 ? next.children.IndexOf(room) + 1 : 0, player);
	}

	/// <summary>The script hears of it first (EnterRoom), then the player arrives at the room's door doorID.</summary>
	public void EnterRoom(Dungeon dungeon, DungeonRoom room, int doorID, PlayerEntity player)
	{
		EdgeAlternateWorld world = GetWorld(room.worldID);
		if (world == null)
			return;
		dungeon.script.EnterRoom(dungeon, player, room, (byte)doorID);
		DungeonDoor door = world.placeableLayer.GetPlaceables<DungeonDoor>().Find(d => d.DoorID == doorID);
		EGame.i.WarpEntity(door != null ? Feet(door.placeable) : world.spawnPoint, player, world, false, true);
	}

	private static Vector2 Feet(Placeable placeable)
	{
		return new Vector2(placeable.Middle.x, placeable.area[0].y + placeable.Height);
	}

	/// <summary>Each frame: every dungeon's script.</summary>
	public void Update()
	{
		foreach (Dungeon dungeon in new List<Dungeon>(dungeons.Values))
			dungeon.script.Update(dungeon);
	}
}
