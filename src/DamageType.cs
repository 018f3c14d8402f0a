/// <summary>The kinds of damage.</summary>
public enum DamageType
{
	Physical, Kinetic, Projectile, Energy, Explosive, Fire
}
