using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The predefined events of a world (its file's "events": [ { "guid", "x", "y" } ], x, y the box's
/// top-left tile); game events at a tile go to the events whose box holds it. Each frame it runs
/// them and tells the event tracker of the one the local player is near; in the draw pass it marks
/// the targets of the stages and of the local player's quests (EventMarkerRenderer).
/// </summary>
public class PredefinedEventManager
{
	public List<PredefinedEvent> events = new List<PredefinedEvent>();
	private EventMarkerRenderer markers;

	public void Load(EdgeDynamicWorld world, JsonData list, Database database)
	{
		world.LoadEntries<PredefinedEventData>(list, database, (data, x, y) => events.Add(new PredefinedEvent(world, data, new Point(x, y), new Point(data.width, data.height))));
	}

	/// <summary>Writes each event's saved state (PredefinedEvent.Save), in the world file's order.</summary>
	public void Save(BinaryWriter writer)
	{
		writer.Write(events.Count);
		foreach (PredefinedEvent evt in events)
		{
			writer.Write(evt.data.guid);
			evt.Save().Flush(writer);
		}
	}

	/// <summary>Reads what Save wrote: each state goes back to the event at the same place with the same data.</summary>
	public void Load(BinaryReader reader)
	{
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string guid = reader.ReadString();
			CustomData saved = new CustomData();
			saved.Load(reader);
			if (i < events.Count && events[i].data.guid == guid)
				events[i].Load(saved);
		}
	}

	public void SendGameEvent(int x, int y, PredefinedEventGameEvents gameEvent, object parameter)
	{
		foreach (PredefinedEvent evt in events.ToArray())
		{
			Point p = evt.GetPosition(), size = evt.GetSize();
			if (!evt.IsComplete() && x >= p.x && y >= p.y && x < p.x + size.x && y < p.y + size.y)
				evt.OnGameEvent(gameEvent, parameter);
		}
	}

	/// <summary>True while an event not yet complete holds the tile (and hasn't unlocked it).</summary>
	public bool IsTileLocked(int x, int y)
	{
		return events.Exists(e => e.IsTileLocked(x, y));
	}

	public void Update(EdgeDynamicWorld world)
	{
		foreach (PredefinedEvent evt in events.ToArray())
			evt.Update();
		PlayerEntity local = EGame.i != null ? EGame.i.getLocalPlayer() : null;
		if (local == null || local.currentWorld != world || UIManager.v == null)
			return;
		PredefinedEvent nearest = null;
		float best = float.MaxValue;
		foreach (PredefinedEvent evt in events)
		{
			float d = (evt.GetRect().center - local.Center).magnitude;
			if (evt.stage >= 0 && evt.IsNear(local.Center) && d < best)
			{
				nearest = evt;
				best = d;
			}
		}
		TaskUIAPI.OnPredefinedEventUpdate(nearest);
	}

	/// <summary>Marks the placeables and entities that a running stage or a quest of the local player targets.</summary>
	public void draw(EdgeDynamicWorld world)
	{
		if (markers == null)
		{
			markers = new EventMarkerRenderer();
			markers.AddCheckMarkEvent(marker => events.Exists(e => e.IsRunning() && e.script != null && e.script.OnCheckMarked(e, marker)));
			markers.AddCheckMarkEvent(marker => EGame.i.getLocalPlayer() != null && EGame.i.getLocalPlayer().Stats.quests.IsMarked(marker));
		}
		markers.reset();
		foreach (Placeable p in world.placeableLayer.placeables)
			markers.add(p);
		foreach (Entity e in world.entities)
			if (!e._killed)
				markers.add(e);
		Vector2 centre = gc.system != null ? gc.system.WorldScreenCenter : world.spawnPoint;
		markers.draw((int)centre.x - EdgeDynamicWorld.ViewRange, (int)centre.y - EdgeDynamicWorld.ViewRange, 2 * EdgeDynamicWorld.ViewRange, 2 * EdgeDynamicWorld.ViewRange);
	}
}
