/*
 * Keeps per-player counts of spawned and docile creatures. AddCreature and AddDocile subscribe to
 * each creature's entity events and add it to one of two lists, and its kill event removes it
 * again, so ActiveCreatures and DocileCreatures report those not yet killed. The queue lists and
 * last-state fields are public state held alongside.
 */
using System.Collections.Generic;
using CommonEOS;

public class PlayerCreatureSpawnerMonitor
{
	public float PlayerModifier;

    public PlayerEntity player;

	public float lastYPos;

	public SpawnRule lastRule;

	public bool lastDay = true;

	private List<Creature> spawned = new List<Creature>();

	private List<Creature> dociles = new List<Creature>();

	public List<SpawnQueueEntry> common = new List<SpawnQueueEntry>();

	public List<SpawnQueueEntry> uncommon = new List<SpawnQueueEntry>();

	public List<SpawnQueueEntry> rare = new List<SpawnQueueEntry>();

	public List<SpawnQueueEntry> docile = new List<SpawnQueueEntry>();

    public int ActiveCreatures
	{
		get
		{
			return this.spawned.Count;
		}
	}

	public int DocileCreatures
	{
		get
		{
			return this.dociles.Count;
		}
	}

	public void AddCreature(Creature creature)
	{
		creature.onEntityEvent += this.creature_onEntityEvent;
		this.spawned.Add(creature);
	}

	public void AddDocile(Creature creature)
	{
		creature.onEntityEvent += this.docile_onEntityEvent;
		this.dociles.Add(creature);
	}

	/// <summary>
	/// Removes the creature on kill; other events are ignored, and the handler always returns true.
	/// A creature not in the list leaves it unchanged.
	/// </summary>
	private bool creature_onEntityEvent(Entity entity, EntityEvent evt, object parameter)
	{
		if (evt == EntityEvent.kill)
		{
			this.spawned.Remove(entity as Creature);
		}
		return true;
	}

	private bool docile_onEntityEvent(Entity entity, EntityEvent evt, object parameter)
	{
		if (evt == EntityEvent.kill)
		{
			this.dociles.Remove(entity as Creature);
		}
		return true;
	}
}
