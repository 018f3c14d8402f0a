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
		Fire(QuestEventType.Added, quest);
		return quest;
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
