/// <summary>Where a quest stands.</summary>
public enum QuestState
{
	Active,
	Complete,
	Failed,
	Aborted
}
