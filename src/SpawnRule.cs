namespace CommonEOS
{
	/// <summary>A creature a world spawns around its players: its data GUID and how rare it is (common, uncommon, rare, docile).</summary>
	public class SpawnRule
	{
		public string creature;
		public string rarity = "common";
	}
}
