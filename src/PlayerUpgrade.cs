/// <summary>The six upgrade tracks of a player (UpgradeSet), each bought up to UpgradeSet.MaxLevel times.</summary>
public enum PlayerUpgrade : byte
{
	Health,
	Energy,
	Shield,
	Mobility,
	Mining,
	Storage
}
