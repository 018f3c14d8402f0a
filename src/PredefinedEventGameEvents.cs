/// <summary>What happened in a predefined event's box (PredefinedEventManager.SendGameEvent).</summary>
public enum PredefinedEventGameEvents
{
	ActivatedPlaceable,
	CreatureDeath,
	DamageDestroyedPlaceable,
	HackedPlaceable,
	PlaceableFed
}
