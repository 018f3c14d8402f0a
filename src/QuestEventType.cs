/// <summary>What happened to a quest of a QuestLog (QuestLog.onQuestEvent).</summary>
public enum QuestEventType
{
	Added,
	Update,
	Complete,
	Abort
}
