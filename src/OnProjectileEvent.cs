/// <summary>A handler of nProjectile.onProjectileEvent.</summary>
public delegate bool OnProjectileEvent(nProjectile projectile, ProjectileEvent evt);
