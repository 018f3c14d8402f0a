namespace CommonEOS
{
	/// <summary>A rule waiting in a player's spawn queue of its rarity.</summary>
	public class SpawnQueueEntry
	{
		public SpawnRule rule;
	}
}
