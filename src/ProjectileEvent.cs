/// <summary>What an nProjectile tells its onProjectileEvent handlers: each frame (update), a tile hit, the end of its life.</summary>
public enum ProjectileEvent
{
	update, collideTerrain, deallocate
}
