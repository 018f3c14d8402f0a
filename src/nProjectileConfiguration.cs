/*
 * Data describing one projectile type: sprite and impact visuals, direct and area heal, damage and
 * energy amounts, light, tile damage and behaviour flags. nProjectile copies it into its own
 * instance on Allocate, so changes a projectile makes never reach the caller's object.
 */
using UnityEngine;

public class nProjectileConfiguration
{
  public string impactSound;
  public string impactSprite;
  public Vector2 impactSpritePixelSize;
  public int impactFrameCount;
  public float impactFps;
  public string spriteSheet;
  public Vector2 animFrames;
  public float fps;
  public Vector2 offset;
  public Vector2 size;
  public int healthDamageAmount;
  public DamageType damageType;
  public int healAmount;
  public int energyDamageAmount;
  public bool destroyOnEntityHit;
  public float lightBrightness;
  public float lightRadius;
  public bool showAreaBlast;
  public int areaHealthDamage;
  public int areaEnergyDamage;
  public int areaHealAmount;
  public float areaRange;
  public int tileDamage;
  public bool tileLoot;
  public bool inheritOwnerVelocity;
  public bool ignorePlatforms;
  public bool destroyOnTerrainCollide;
  public float knockBackStrength;
  public string deployOnHit;

  /// <summary>
  /// The defaults destroy the projectile on entity and terrain hits, follow the owner, ignore
  /// platforms and deal kinetic damage. Size is 0.6 square, with an offset of minus half the size
  /// to centre it. Numeric fields stay 0, which means no damage, no light and no area effect.
  /// Strings stay null, which means no deployable and no impact sprite.
  /// </summary>
  public nProjectileConfiguration()
  {
    this.destroyOnEntityHit = true;
    this.inheritOwnerVelocity = true;
    this.ignorePlatforms = true;
    this.destroyOnTerrainCollide = true;
    this.damageType = DamageType.Kinetic;
    this.size = new Vector2(0.6f, 0.6f);
    this.offset = -(this.size / 2f);
    this.showAreaBlast = true;
    this.tileLoot = false;
  }

  /// <summary>
  /// Copies every field one by one. Strings are shared, which is harmless because they are
  /// immutable. Both objects must already exist. A field added to the class must also be added
  /// here, or a recycled projectile keeps the previous shot's value.
  /// </summary>
  public static void CopyTo(ref nProjectileConfiguration source, ref nProjectileConfiguration dest)
  {
    dest.impactSound = source.impactSound;
    dest.impactSprite = source.impactSprite;
    dest.impactSpritePixelSize = source.impactSpritePixelSize;
    dest.impactFrameCount = source.impactFrameCount;
    dest.impactFps = source.impactFps;
    dest.spriteSheet = source.spriteSheet;
    dest.animFrames = source.animFrames;
    dest.fps = source.fps;
    dest.offset = source.offset;
    dest.size = source.size;
    dest.healthDamageAmount = source.healthDamageAmount;
    dest.damageType = source.damageType;
    dest.healAmount = source.healAmount;
    dest.energyDamageAmount = source.energyDamageAmount;
    dest.destroyOnEntityHit = source.destroyOnEntityHit;
    dest.lightBrightness = source.lightBrightness;
    dest.lightRadius = source.lightRadius;
    dest.showAreaBlast = source.showAreaBlast;
    dest.areaHealthDamage = source.areaHealthDamage;
    dest.areaEnergyDamage = source.areaEnergyDamage;
    dest.areaHealAmount = source.areaHealAmount;
    dest.areaRange = source.areaRange;
    dest.inheritOwnerVelocity = source.inheritOwnerVelocity;
    dest.ignorePlatforms = source.ignorePlatforms;
    dest.destroyOnTerrainCollide = source.destroyOnTerrainCollide;
    dest.knockBackStrength = source.knockBackStrength;
    dest.deployOnHit = source.deployOnHit;
    dest.tileDamage = source.tileDamage;
    dest.tileLoot = source.tileLoot;
  }
}
