using System.Collections.Generic;
using CommonEOS;
using LitJson;
using UnityEngine;

/// <summary>
/// Spawns creatures around the players of a world, from the world file's
/// "spawnRules": [ { "creature": GUID, "rarity": "common" } ] (rarity common, uncommon, rare or
/// docile), "spawnInterval" (seconds, default 10), "maxCreatures" and "maxDocile" (per player,
/// default 3 and 2). Every interval each player whose monitor counts fewer gets one: a rare rule
/// one time in ten, uncommon three in ten, else common (docile ones by their own count), on the
/// ground 20 to 30 tiles to one side.
/// </summary>
public class CreatureSpawner
{
	public EdgeDynamicWorld world;
	public List<SpawnRule> rules = new List<SpawnRule>();
	public float interval = 10f;
	public int maxCreatures = 3, maxDocile = 2;
	private readonly Dictionary<PlayerEntity, PlayerCreatureSpawnerMonitor> monitors = new Dictionary<PlayerEntity, PlayerCreatureSpawnerMonitor>();
	private readonly Timer timer;
	private readonly System.Random rand = new System.Random();

	public CreatureSpawner(EdgeDynamicWorld world, JsonData json)
	{
		this.world = world;
		JsonData list = json["spawnRules"];
		for (int i = 0; list.IsArray && i < list.Count; i++)
		{
			SpawnRule rule = new SpawnRule();
			TangibleData.getString(list[i], "creature", out rule.creature);
			string rarity;
			if (TangibleData.getString(list[i], "rarity", out rarity))
				rule.rarity = rarity;
			rules.Add(rule);
		}
		float seconds;
		int count;
		if (TangibleData.getFloat(json, "spawnInterval", out seconds))
			interval = seconds;
		if (TangibleData.getInt(json, "maxCreatures", out count))
			maxCreatures = count;
		if (TangibleData.getInt(json, "maxDocile", out count))
			maxDocile = count;
		timer = new Timer(interval);
	}

	/// <summary>The monitor of a player (made with its queues on first use).</summary>
	public PlayerCreatureSpawnerMonitor GetMonitor(PlayerEntity player)
	{
		PlayerCreatureSpawnerMonitor m;
		if (monitors.TryGetValue(player, out m))
			return m;
		m = monitors[player] = new PlayerCreatureSpawnerMonitor { player = player, PlayerModifier = 1f };
		foreach (SpawnRule rule in rules)
		{
			var entry = new SpawnQueueEntry { rule = rule };
			(rule.rarity == "docile" ? m.docile : rule.rarity == "rare" ? m.rare : rule.rarity == "uncommon" ? m.uncommon : m.common).Add(entry);
		}
		return m;
	}

	public void Update()
	{
		if (!timer.expired() || gc.net.IsClient)
			return;
		timer.reset();
		foreach (Entity e in world.entities.ToArray())
		{
			PlayerEntity player = e as PlayerEntity;
			if (player == null || player.Death.Downed)
				continue;
			PlayerCreatureSpawnerMonitor m = GetMonitor(player);
			if (m.ActiveCreatures < maxCreatures * m.PlayerModifier)
			{
				double roll = rand.NextDouble();
				List<SpawnQueueEntry> queue = roll < 0.1 && m.rare.Count > 0 ? m.rare : roll < 0.4 && m.uncommon.Count > 0 ? m.uncommon : m.common;
				Creature c = Spawn(m, queue);
				if (c != null)
					m.AddCreature(c);
			}
			if (m.DocileCreatures < maxDocile)
			{
				Creature c = Spawn(m, m.docile);
				if (c != null)
					m.AddDocile(c);
			}
		}
	}

	private Creature Spawn(PlayerCreatureSpawnerMonitor m, List<SpawnQueueEntry> queue)
	{
		if (queue.Count == 0)
			return null;
		SpawnRule rule = queue[rand.Next(queue.Count)].rule;
		CreatureData data = EGame.i.getDatabase().getTangible<CreatureData>(rule.creature);
		if (data == null)
			return null;
		int x = (int)m.player.pos.x + (rand.NextDouble() < 0.5 ? -1 : 1) * rand.Next(20, 31);
		for (int y = (int)m.player.pos.y - 10; y < (int)m.player.pos.y + 10; y++)
			if (!TileRules.IsSolid(world.GetForeground(x, y)) && TileRules.IsSolid(world.GetForeground(x, y + 1)) && x > 0 && x < world.width)
			{
				m.lastRule = rule;
				m.lastYPos = m.player.pos.y;
				return EGame.i.getCreatureFactory().Create(data, world, x + 0.5f, y + 1 - data.size.y);
			}
		return null;
	}
}
