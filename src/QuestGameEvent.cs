/// <summary>
/// Things a player does that quest goals count (QuestLog.SendGameEvent): a goal whose guid is the
/// event's name advances by one each time it is sent.
/// </summary>
public enum QuestGameEvent : byte
{
	ActivatedEntity,
	UIOpenCharacter,
	UIOpenCrafting,
	UIOpenBuilboard,
	UIOpenKnowledges,
	UIZoomChanged,
	RetrievedPlaceable
}
