/// <summary>What changed about a status effect.</summary>
public enum StatusEffectUpdateEvent
{
	Added, Update, Removed
}
