/// <summary>A task offered on the billboard: the quest, the seed its texts are made with, and the time it stays.</summary>
public class QuestListingInfo
{
	public QuestData quest;
	public int seed;
	public double timeRemaining;
}
