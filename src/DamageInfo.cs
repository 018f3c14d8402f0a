/// <summary>Extra facts about a hit (none so far).</summary>
public enum DamageInfo
{
	None
}
