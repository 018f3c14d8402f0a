using System.Collections.Generic;

/// <summary>A player's active quests (Stats.quests); onQuestEvent tells of each change.</summary>
public class QuestLog
{
	private readonly PlayerEntity player;

	public List<Quest> activeQuests = new List<Quest>();

	public event System.Action<QuestEventType, Quest> onQuestEvent;

	public QuestLog(PlayerEntity player)
	{
		this.player = player;
	}

	public Quest GetActiveQuest(string guid)
	{
		foreach (Quest quest in activeQuests)
		{
			if (quest.data.guid == guid)
				return quest;
		}
		return null;
	}

	/// <summary>Starts a quest; null when it is already active (or there is no data).</summary>
	public Quest AddQuest(QuestData data, int seed)
	{
		if (data == null || GetActiveQuest(data.guid) != null)
			return null;
		Quest quest = new Quest(data, seed, player, this);
		activeQuests.Add(quest);
		if (gc.net.IsServer && !player.IsLocal)
			gc.net.RegisterSubject(quest, player);
		Fire(QuestEventType.Added, quest);
		if (quest.script != null)
			quest.script.OnAdded(quest);
		return quest;
	}

	/// <summary>Starts the quest of that data GUID (see AddQuest above).</summary>
	public Quest AddQuest(string guid, int seed)
	{
		return AddQuest(EGame.i.getDatabase().getTangible<QuestData>(guid), seed);
	}

	/// <summary>Each frame of its player: the scripts' OnUpdate; a quest marked to remove leaves (as given up).</summary>
	public void Update()
	{
		foreach (Quest quest in activeQuests.ToArray())
		{
			if (quest.script != null && !quest.markToRemove)
				quest.script.OnUpdate(quest);
			if (quest.markToRemove)
				End(quest, QuestEventType.Abort);
		}
	}

	/// <summary>Whether the marker is a target of one of the quests (QuestScript.OnCheckMarked).</summary>
	public bool IsMarked(IEventMarker marker)
	{
		return activeQuests.Exists(q => q.script != null && q.script.OnCheckMarked(q, marker));
	}

	/// <summary>The player did something quests may count.</summary>
	public void SendGameEvent(QuestGameEvent evt)
	{
		foreach (Quest quest in activeQuests.ToArray())
			quest.OnGameEvent(evt);
	}

	internal void Fire(QuestEventType type, Quest quest)
	{
		if (onQuestEvent != null)
			onQuestEvent(type, quest);
	}

	/// <summary>A quest is over: it leaves the log, then the event is raised.</summary>
	internal void End(Quest quest, QuestEventType type)
	{
		activeQuests.Remove(quest);
		Fire(type, quest);
	}
}
