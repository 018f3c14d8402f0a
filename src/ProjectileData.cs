/*
 * Parses one projectile definition in the constructor, keeping look-related values as fields and
 * copying them, together with every hit rule, into configuration, the object the projectile itself
 * uses. Reads come before the copies that use them: sprite, animFrames and the impact values are
 * filled first, then assigned to configuration.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// A kind of projectile (data/tangibles, "type": "projectile"): its look ("sprite", "animFrames",
/// "fps", "colliderSize", "impactFX", "impactFrames", "baseImpactSize", "impactSound") and what a
/// hit does: "damage", "damageType", "heal", "energyDamage", "destroyOnEntityHit", "areaRange",
/// "areaDamage", "areaEnergyDamage", "areaHeal", "showAreaBlast", "tileDamage", "tileLoot",
/// "ignorePlatforms", "destroyOnTerrainCollide", "knockBack", "deployOnHit",
/// "inheritOwnerVelocity". configuration holds them for nProjectile.
/// </summary>
[FactoryAttribute("Tangibles", "projectile")]
public class ProjectileData : TangibleData
{
	public string sprite, impactFX, impactSound;
	public Vector2 animFrames = Vector2.one, colliderSize, baseImpactSize;
	public int impactFrames;
	public bool inheritOwnerVelocity;
	public nProjectileConfiguration configuration = new nProjectileConfiguration();

	public ProjectileData(JsonData data) : base(data)
	{
		nProjectileConfiguration c = configuration;
		getString(data, "sprite", out sprite);
		getString(data, "impactFX", out impactFX);
		getString(data, "impactSound", out impactSound);
		// The out parameter has already replaced the Vector2.one initializer, so a missing or
		// unreadable key restores it.
		if (!getVector2(data, "animFrames", out animFrames))
			animFrames = Vector2.one;
		// Only a present colliderSize replaces configuration's own size; it must run before the
		// offset below.
		if (getVector2(data, "colliderSize", out colliderSize))
			c.size = colliderSize;
		getVector2(data, "baseImpactSize", out baseImpactSize);
		getInt(data, "impactFrames", out impactFrames);
		getBoolean(data, "inheritOwnerVelocity", out inheritOwnerVelocity);
		c.spriteSheet = sprite;
		c.animFrames = animFrames;
		getFloat(data, "fps", out c.fps);
		// Derived from the final size: a colliderSize of (0.5, 0.25) gives an offset of (-0.25,
		// -0.125).
		c.offset = -(c.size / 2f);
		c.impactSprite = impactFX;
		c.impactFrameCount = impactFrames;
		c.impactSpritePixelSize = baseImpactSize;
		c.impactSound = impactSound;
		c.inheritOwnerVelocity = inheritOwnerVelocity;
		getInt(data, "damage", out c.healthDamageAmount);
		getInt(data, "heal", out c.healAmount);
		getInt(data, "energyDamage", out c.energyDamageAmount);
		getFloat(data, "areaRange", out c.areaRange);
		getInt(data, "areaDamage", out c.areaHealthDamage);
		getInt(data, "areaEnergyDamage", out c.areaEnergyDamage);
		getInt(data, "areaHeal", out c.areaHealAmount);
		getInt(data, "tileDamage", out c.tileDamage);
		getBoolean(data, "tileLoot", out c.tileLoot);
		getFloat(data, "knockBack", out c.knockBackStrength);
		getString(data, "deployOnHit", out c.deployOnHit);
		bool value;
		// Each of these four flags is written only when its key is present, so configuration's own
		// defaults stay otherwise; the out reads above always overwrite their targets.
		if (getBoolean(data, "destroyOnEntityHit", out value))
			c.destroyOnEntityHit = value;
		if (getBoolean(data, "showAreaBlast", out value))
			c.showAreaBlast = value;
		if (getBoolean(data, "ignorePlatforms", out value))
			c.ignorePlatforms = value;
		if (getBoolean(data, "destroyOnTerrainCollide", out value))
			c.destroyOnTerrainCollide = value;
		// An absent or unparsable damageType falls back to Kinetic.
		if (!getEnum(data, "damageType", out c.damageType))
			c.damageType = DamageType.Kinetic;
	}
}
