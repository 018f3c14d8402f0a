/// <summary>The towers a TowerHardpoint can hold (index into its script and cost tables).</summary>
public enum TowerType
{
	None,
	Projectile,
	Beam,
	AOE,
	Slow
}
