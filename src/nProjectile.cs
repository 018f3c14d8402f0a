/*
 * Pooled projectile entity. CreateProjectile reuses a queued instance or builds a new one, and
 * Allocate copies the configuration, resets per-shot state, creates light and animation and adds
 * the projectile to the world. fixedUpdate can drag it along with its owner and damages nearby
 * entities, update animates it and expires it by lifetime, and collideTerrain handles placeables,
 * tiles and deployables. DestroyProjectile runs Deallocate, which triggers area effects, sound and
 * impact sprite and removes the projectile from the world, then queues it for reuse. fixedUpdate,
 * update, draw and collideTerrain all return early while the projectile is pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class nProjectile : Entity
{
  /// <summary>
  /// Emitter data shared by all projectiles and filled in by Setup. While hitEmitterData is null,
  /// DoDamage and DoAreaDamage skip both hit particles and knockback.
  /// </summary>
  private static ParticleEmitterData hitTileEmitterData = null;
  private static ParticleEmitterData trailEmitterData = null;
  private static ParticleEmitterData hitEmitterData = null;
  /// <summary>
  /// Created by Allocate only when the configuration has non-zero brightness and radius; Deallocate
  /// removes it from the world's lighting.
  /// </summary>
  private DynamicPointLight light;
  private EdgeDynamicWorld eWorld;
  public EoSEntity owner;
  private Animation visibleAnimation;
  /// <summary>
  /// True for a new instance and while queued. Allocate clears it, Deallocate sets it again, and
  /// Allocate refuses to run unless it is true.
  /// </summary>
  private bool pooled = true;
  /// <summary>
  /// General-purpose values that this class never reads. Allocate resets them to zero or null on
  /// every reuse so one shot's data does not carry into the next.
  /// </summary>
  public Entity customEntity;
  public float customFloat;
  public int customInt;
  public double customDouble;
  public SoundInstance loopSound;
  /// <summary>
  /// Each instance owns its configuration. Allocate copies the caller's values into it, so
  /// SetCurrentDamage or clearing inheritOwnerVelocity affects only this projectile.
  /// </summary>
  private nProjectileConfiguration configuration = new nProjectileConfiguration();
  public Vector2 customV2 = Vector2.zero;
  public Timer customTimer = new Timer(0.0);
  public Timer expireLifeTimer = new Timer(1.0);
  public Timer visTimer = new Timer(0.0);
  /// <summary>
  /// Limits contact damage. fixedUpdate damages only when this timer has expired, resets it after a
  /// hit, and forces it done when nothing is touched. A projectile resting on a target therefore
  /// damages it once per period, while a fresh contact damages at once.
  /// </summary>
  public Timer minDamageTimer = new Timer(0.1f);

  /// <summary>
  /// Private, so instances come only from CreateProjectile; pooled starts true, which lets the
  /// first Allocate run.
  /// </summary>
  private nProjectile()
  {
    this.maxVel = new Vector2(100f, 100f);
    this.entityTypeID = EntityType.Projectile;
  }

  public event OnProjectileEvent onProjectileEvent;

  /// <summary>
  /// FIFO queue of deallocated projectiles, shared by every world.
  /// </summary>
  private static Queue<nProjectile> projectilePool = new Queue<nProjectile>();
  /// <summary>
  /// TileData indexed by tile type. It stays null until SetupHash runs, and CreateProjectile uses
  /// that null to decide whether Setup is still needed.
  /// </summary>
  private static TileData[] terrainHash = null;

  public static void Setup()
  {
    nProjectile.SetupHash();
    nProjectile.hitTileEmitterData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("44341259-4683-4bdc-98f2-f43e4116596b");
    nProjectile.trailEmitterData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("44341259-4683-4bdc-98f2-f4532a4722ab");
    nProjectile.hitEmitterData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("44341259-4683-4bdc-98f2-f43e411668bf");
  }

  private static void SetupHash()
  {
    // 81 slots indexed directly by tileType, so every tile type value must be below 81. When two
    // tiles share a type, the one listed later wins.
    nProjectile.terrainHash = new TileData[81];
    List<TileData> tangibles = EGame.i.getDatabase().getTangibles<TileData>();
    foreach (TileData tileData in tangibles)
      nProjectile.terrainHash[(int) tileData.tileType] = tileData;
  }

  /// <summary>
  /// Returns the guid of the TileData registered for this terrain type, or null when that type has
  /// no entry.
  /// </summary>
  private static string GetTerrainDebris(TerrainType type)
  {
    if (nProjectile.terrainHash[(int) type] == null)
      return null;
    return nProjectile.terrainHash[(int) type].guid;
  }

  /// <summary>
  /// Runs Setup lazily on the first call. The new or recycled instance is always initialised
  /// through Allocate before it is returned.
  /// </summary>
  public static nProjectile CreateProjectile(Vector2 position, Vector2 vel, float lifeTime, EoSEntity owner, nProjectileConfiguration configuration, EdgeDynamicWorld world)
  {
    if (nProjectile.terrainHash == null)
      nProjectile.Setup();
    nProjectile projectile;
    if (nProjectile.projectilePool.Count == 0)
    {
      projectile = new nProjectile();
    }
    else
    {
      projectile = nProjectile.projectilePool.Dequeue();
    }
    projectile.Allocate(position, vel, lifeTime, owner, configuration, world);
    return projectile;
  }

  /// <summary>
  /// Deallocate runs before the instance is queued, so area effects and impact feedback happen
  /// before it can be reused.
  /// </summary>
  public static void DestroyProjectile(nProjectile projectile)
  {
    projectile.Deallocate();
    nProjectile.projectilePool.Enqueue(projectile);
  }

  public override void fixedUpdate()
  {
    if (this.pooled)
      return;

    // Adds the owner's movement since the last step to the projectile's position. For example, an
    // owner that moved (0.5, 0) shifts the projectile by the same amount. Once the projectile is
    // more than 30 units from the owner (squared distance above 900), the flag is cleared on this
    // projectile's own configuration copy. It stays off until the next Allocate.
    if (this.owner != null && this.configuration.inheritOwnerVelocity)
    {
      Vector2 ownerStep = this.owner.pos - this.owner.last;
      this.pos += ownerStep;
      Vector2 fromOwner = this.owner.pos - this.pos;
      if (fromOwner.sqrMagnitude > 30f*30f)
        this.configuration.inheritOwnerVelocity = false;
    }
    bool wasDestroyed = false;
    if (!this.ignoreDamage)
    {
      bool hitSomething = false;
            // Queries a box that extends nearEntityRange/2 beyond the projectile on each side.
            // With the defaults (range 1, size 0.6), that box starts 0.5 before pos and spans 1.6
            // units. The callback returns false once the projectile has been pooled during the
            // scan, and true in every other case.
            this.currentWorld.getEntitiesInAreaStep(this.pos.x - this.nearEntityRange/2f, this.pos.y - this.nearEntityRange/2f,
                this.size.x + this.nearEntityRange, this.size.y + this.nearEntityRange,
                (entity) =>
                {
                    if (this.pooled)
                        return false;
                    // Other projectiles, items, same-faction entities and the owner are never hit.
                    if (entity.entityTypeID == EntityType.Projectile || entity.entityTypeID == EntityType.Item || entity.factionID == this.factionID || (object)entity == (object)this.owner)
                        return true;
                    Vector2 projectileCenter = this.pos + this.size / 2f;
                    Vector2 toTarget = entity.pos + entity.size / 2f - projectileCenter;
                    float n;
                    Point p;
                    // Line of sight from the projectile centre to the target centre. A ray blocked
                    // by CollisionType.B collision skips that target.
                    if (this.currentWorld.collisionMap.raycastCollision(projectileCenter.x, projectileCenter.y, toTarget.x, toTarget.y, out n, out p, CollisionType.B))
                        return true;
                    // Pawns get only health damage through _receiveDamage, credited to the owner.
                    // Heal, energy drain, knockback and destroyOnEntityHit do not apply to them.
                    if (entity.entityTypeID == EntityType.Pawn)
                    {
                        hitSomething = true;
                        if (this.minDamageTimer.expired())
                            ((Pawn)entity)._receiveDamage(this.configuration.damageType, this.configuration.healthDamageAmount, (Entity)this.owner);
                        return true;
                    }
                    EoSEntity hitTarget = entity as EoSEntity;
                    if (hitTarget == null)
                        return true;
                    // wasDestroyed follows destroyOnEntityHit whenever an EoSEntity is touched,
                    // even if the damage timer blocked the damage itself.
                    hitSomething = true;
                    if (this.minDamageTimer.expired())
                        this.DoDamage(hitTarget);
                    wasDestroyed = this.configuration.destroyOnEntityHit;
                    return true;
                } );
      if (hitSomething)
      {
        if (this.minDamageTimer.expired())
          this.minDamageTimer.reset();
      }
      else
        this.minDamageTimer.forceDone();
    }
    // Destruction waits until the area scan has returned, so the pool state does not change while
    // the scan is still in progress.
    if (wasDestroyed)
      nProjectile.DestroyProjectile(this);
    base.fixedUpdate();
  }

  public override void update()
  {
    if (this.pooled)
      return;
    if (this.onProjectileEvent != null)
      this.onProjectileEvent(this, ProjectileEvent.update);
    // A sheet width of 0 means frame size has not been computed yet. Once the image is loaded,
    // frame size is image size divided by animFrames; for example, a 128-pixel-wide image with
    // animFrames.x of 4 gives frames 32 wide.
    if (this.currentAnim != null && this.currentAnim.sheet.width == 0 && this.currentAnim.sheet.image != null)
    {
      this.currentAnim.sheet.width = this.currentAnim.sheet.image.width / (int) this.configuration.animFrames.x;
      this.currentAnim.sheet.height = this.currentAnim.sheet.image.height / (int) this.configuration.animFrames.y;
    }
    if (this.currentAnim != null && this.currentAnim.sheet.width != 0)
    {
      // Rotates the sprite to face the direction of travel. At zero velocity the previous angle is
      // kept.
      if (this.vel != Vector2.zero)
        this.currentAnim.angle = Mathf.Atan2(this.vel.y, this.vel.x) * Mathf.Rad2Deg;
      this.currentAnim.update();
    }
    if (this.currentAnim != null)
    {
      // The pivot flips with horizontal direction: plus half the size when moving left, minus half
      // the size otherwise.
      if (this.vel.x < 0f)
        this.currentAnim.pivot = this.size / 2f;
      else
        this.currentAnim.pivot = -(this.size / 2f);
    }
    if (this.light != null)
      this.light.Position = this.pos;
    if (this.expireLifeTimer.expired())
      nProjectile.DestroyProjectile(this);
    if (!this.visible && this.visTimer.expired())
      this.visible = true;
    if (this.loopSound != null)
      this.loopSound.Position = this.pos;
    base.update();
  }

  /// <summary>
  /// Applies single-target effects. Heal, health damage and energy drain each apply only when
  /// non-zero, and each is credited to the owner, or to the projectile itself when there is no
  /// owner. The last receiveDamage argument says whether the owner is the local player. Only
  /// creatures then receive gib particles and, when knockBackStrength is positive, a 0.2 knockback
  /// along the flight direction.
  /// </summary>
  private void DoDamage(EoSEntity hitEntity)
  {
    Entity projectileDamageResponsible = (Entity) this.owner;
    if (this.owner == null)
      projectileDamageResponsible = this;
    if (this.configuration.healAmount != 0)
      hitEntity.receiveHeal(this.configuration.healAmount, projectileDamageResponsible);
    if (this.configuration.healthDamageAmount != 0)
      hitEntity.receiveDamage(this.configuration.damageType, this.configuration.healthDamageAmount, projectileDamageResponsible, DamageInfo.None, this.owner == EGame.i.getLocalPlayer());
    if (this.configuration.energyDamageAmount != 0)
      hitEntity.drainEnergy(this.configuration.energyDamageAmount, projectileDamageResponsible);
    if (hitEntity.entityTypeID != EntityType.Creature || nProjectile.hitEmitterData == null)
      return;
    Creature hitCreature = hitEntity as Creature;
    // Gib particles are skipped when the creature has an empty gibSheet.
    if (hitCreature.data.gibSheet != string.Empty)
      this.currentWorld.overParticleManager.SpawnParticles(3, 1f, hitCreature.data.gibSheet, this.pos, new Vector2(3f, 2f), nProjectile.hitEmitterData);
    if (this.configuration.knockBackStrength <= 0f)
      return;
    hitCreature.Knockback(0.2f, this.vel.normalized * this.configuration.knockBackStrength);
  }

  /// <summary>
  /// Same sequence as DoDamage but using the area amounts. It is called for each non-pawn entity
  /// that DoAreaEffect accepts, and it does not check gibSheet before spawning particles.
  /// </summary>
  private void DoAreaDamage(EoSEntity hitEntity)
  {
    Entity projectileDamageResponsible = (Entity) this.owner;
    if (this.owner == null)
      projectileDamageResponsible = this;
    if (this.configuration.areaHealAmount != 0)
      hitEntity.receiveHeal(this.configuration.areaHealAmount, projectileDamageResponsible);
    if (this.configuration.areaHealthDamage != 0)
      hitEntity.receiveDamage(this.configuration.damageType, this.configuration.areaHealthDamage, projectileDamageResponsible, DamageInfo.None, this.owner == EGame.i.getLocalPlayer());
    if (this.configuration.areaEnergyDamage != 0)
      hitEntity.drainEnergy(this.configuration.areaEnergyDamage, projectileDamageResponsible);
    if (hitEntity.entityTypeID != EntityType.Creature || nProjectile.hitEmitterData == null)
      return;
    Creature hitCreature = hitEntity as Creature;
    this.currentWorld.overParticleManager.SpawnParticles(3, 1f, hitCreature.data.gibSheet, this.pos, new Vector2(3f, 2f), nProjectile.hitEmitterData);
    if (this.configuration.knockBackStrength <= 0f)
      return;
    hitCreature.Knockback(0.2f, this.vel.normalized * this.configuration.knockBackStrength);
  }

  public override void collideTerrain(TraceResult trace)
  {
    if (this.pooled)
      return;
    if (this.onProjectileEvent != null)
      this.onProjectileEvent(this, ProjectileEvent.collideTerrain);
    Entity projectileDamageResponsible = (Entity) this.owner;
    if (this.owner == null)
      projectileDamageResponsible = this;
    // Spawns the deployable named by deployOnHit at the impact point, shifted 2.75 on y. Network
    // clients skip the spawn.
    if (this.configuration.deployOnHit != null)
    {
      DeployableData deployable = EGame.i.getDatabase().getTangible<DeployableData>(this.configuration.deployOnHit);
      if (deployable != null && !gc.net.IsClient)
        EGame.i.getDeployableFactory().Create(deployable, this.currentWorld, this.pos.x, this.pos.y - 2.75f);
    }
    // Placeables of another faction take direct health damage, or area health damage when the
    // direct amount is 0. For example, with healthDamageAmount 0 and areaHealthDamage 20, the
    // placeable takes 20.
    if (trace.placeableHit)
    {
      int delta = this.configuration.healthDamageAmount;
      if (delta == 0)
        delta = this.configuration.areaHealthDamage;
      Placeable placeable = this.eWorld.placeableLayer.GetPlaceable(trace.tile);
      if (placeable != null && this.factionID != placeable.GetFactionID())
        placeable.receiveDamage(this.configuration.damageType, delta, projectileDamageResponsible, true);
    }
    TerrainType foreground = this.eWorld.GetForeground(trace.tile.x, trace.tile.y);
    if (TileRules.IsVisible(foreground))
    {
      // GetTerrainDebris returns the tile's own guid. That guid is used to fetch the TileData
      // whose tileParticle is sprayed at the impact point.
      if (nProjectile.GetTerrainDebris(foreground) != null)
      {
        TileData tileData = EGame.i.getDatabase().getTangible<TileData>(nProjectile.GetTerrainDebris(foreground));
        this.currentWorld.overParticleManager.SpawnParticles(2, 1f, tileData.tileParticle, this.pos, new Vector2(2f, 2f), nProjectile.hitTileEmitterData);
      }
      // && binds tighter than ||, so tiles are damaged by shots from the local player, or by shots
      // from a non-player owner when not a network client. Ownerless projectiles never damage
      // tiles.
      if (this.owner == EGame.i.getLocalPlayer() || this.owner != null && this.owner.entityTypeID != EntityType.Player && !gc.net.IsClient)
      {
        if (this.configuration.tileDamage > 0 && TileRules.IsEditable(foreground))
          this.eWorld.DoDamageTile(true, TileDamageType.Blast, this.configuration.tileLoot, this.configuration.tileDamage, trace.tile.x, trace.tile.y, true, true);
      }
    }
    // When destroyOnTerrainCollide is false, the projectile keeps flying after the hit.
    if (!this.configuration.destroyOnTerrainCollide)
      return;
    nProjectile.DestroyProjectile(this);
  }

  /// <summary>
  /// Damages eligible entities around the projectile; Deallocate calls it when areaRange is above
  /// 0. When showAreaBlast is set, it first shows a blast indicator sized to areaRange.
  /// </summary>
  public void DoAreaEffect()
  {
    if (this.configuration.showAreaBlast)
      BlastIndicator.SetIndicator((int) this.configuration.areaRange, this.pos.x, this.pos.y, this.eWorld, 0, -1);
    Vector2 center = this.pos + this.size / 2f;
    // The query covers a square of side 2 × areaRange centred on the projectile centre; the
    // distance check below narrows it.
    this.currentWorld.getEntitiesInAreaStep(center.x - this.configuration.areaRange, center.y - this.configuration.areaRange, this.configuration.areaRange * 2f, this.configuration.areaRange * 2f,
        (entity) =>
        {
            if (this.pooled)
                return false;
            if (entity.entityTypeID == EntityType.Projectile || entity.entityTypeID == EntityType.Item || (entity.factionID == this.factionID || (object)entity == (object)this.owner))
                return true;
            Vector2 targetCenter = entity.pos + entity.size / 2f;
            double rangeSquared = (double)this.configuration.areaRange * (double)this.configuration.areaRange;
            // Distance is measured from pos rather than from center. The limit is rangeSquared
            // minus the entity's larger side. For example, areaRange 3 gives 9; an entity 2 units
            // wide passes while its squared distance is at most 7, about 2.65 units.
            double sqrMagnitude = (targetCenter - this.pos).sqrMagnitude;
            double largestSide = Mathf.Max(entity.size.x, entity.size.y);
            if (sqrMagnitude > rangeSquared - largestSide)
                return true;
            Vector2 toTarget = entity.pos + entity.size / 2f - center;
            float n;
            Point p;
            if (this.eWorld.collisionMap.raycastCollision(center.x, center.y, toTarget.x, toTarget.y, out n, out p, CollisionType.B))
                return true;
            // Pawns take areaHealthDamage directly; every other EoSEntity goes through
            // DoAreaDamage.
            if (entity.entityTypeID == EntityType.Pawn)
            {
                ((Pawn)entity)._receiveDamage(this.configuration.damageType, this.configuration.areaHealthDamage, (Entity)this.owner);
                return true;
            }
            EoSEntity hitTarget = entity as EoSEntity;
            if (hitTarget == null)
                return true;
            this.DoAreaDamage(hitTarget);
            return true;
        } );
  }

  public override void draw()
  {
    if (this.pooled)
      return;
    this.currentAnim.draw(this.pos.x, this.pos.y, this.color);
  }

  /// <summary>
  /// Projectiles are meant to end through DestroyProjectile. This path logs an error and still runs
  /// base kill, but it never queues the instance for reuse.
  /// </summary>
  public override void kill()
  {
    Debug.LogError("nProjectile: Someone tried to kill a projectile with the default kill(){} *not good*");
    base.kill();
  }

  /// <summary>
  /// Changes only this projectile's configuration copy; the next Allocate overwrites it.
  /// </summary>
  public void SetCurrentDamage(int newDamage)
  {
    this.configuration.healthDamageAmount = newDamage;
  }

  /// <summary>
  /// Resets a pooled instance for a new shot. It copies the caller's configuration into this
  /// instance's own object, then sets fixed physics defaults: continuous collision, no gravity and
  /// no bounce. Without an owner, factionID keeps whatever value the instance already had.
  /// </summary>
  private void Allocate(Vector2 position, Vector2 vel, float lifeTime, EoSEntity owner, nProjectileConfiguration configuration, EdgeDynamicWorld world)
  {
    if (!this.pooled)
    {
      Debug.LogError("nProjectile: Why was this allocated when it isn't pooled?");
    }
    else
    {
      nProjectileConfiguration.CopyTo(ref configuration, ref this.configuration);
      this.pos = position;
      this.size = this.configuration.size;
      this.vel = vel;
      this.customV2 = Vector2.zero;
      this.customEntity = null;
      this.customFloat = 0.0f;
      this.customInt = 0;
      this.customDouble = 0.0;
      this.customTimer.set(0.0);
      this.continuousCollision = true;
      this.ignoreTerrain = false;
      this.ignoreDamage = false;
      this.ignorePlatforms = configuration.ignorePlatforms;
      this.gravityFactor = 0.0f;
      this.minBounceVelocity = 0.0f;
      this.bounciness = 0.0f;
      if (owner != null)
        this.factionID = owner.factionID;
      this.nearEntityRange = 1.0f;
      this.placeableCollides = CollisionType.B;
      this.expireLifeTimer.set(lifeTime);
      // Forcing the timer done lets the first contact deal damage immediately.
      this.minDamageTimer.forceDone();
      this.eWorld = world;
      this.owner = owner;
      if (this.eWorld != null && configuration.lightBrightness != 0f && configuration.lightRadius != 0f)
        this.light = world.nLighting.CreatePointLight(position, configuration.lightRadius, configuration.lightBrightness);
      // Frame count is the product of the grid dimensions; for example, animFrames (4, 2) gives 8
      // frames. The sheet is created with size 0, and update fills in the real frame size once the
      // image is loaded.
      int frameCount = (int) ((double) this.configuration.animFrames.x * (double) this.configuration.animFrames.y);
      this.currentAnim = new Animation(new AnimationSheet("Sprites/projectiles/" + this.configuration.spriteSheet, 0, 0, SpriteType.Projectile), this.configuration.fps, Animation.ToFrom(0, frameCount), false);
      // pooled is cleared before addEntity, so the per-frame guards let the projectile act from
      // its first tick.
      this.pooled = false;
      world.addEntity(this);
    }
  }

  /// <summary>
  /// The deallocate event and the area effect run first, while position, owner and world are still
  /// set.
  /// </summary>
  private void Deallocate()
  {
    if (this.onProjectileEvent != null)
      this.onProjectileEvent(this, ProjectileEvent.deallocate);
    if (this.configuration.areaRange > 0f)
      this.DoAreaEffect();
    if (this.pooled)
    {
      Debug.LogError("nProjectile: Deallocating a pool projectile *not good*");
    }
    else
    {
      // Handlers are dropped so the next user of this instance starts with no subscribers.
      this.onProjectileEvent = null;
      if (this.eWorld != null)
      {
        if (this.light != null)
          this.eWorld.nLighting.RemoveLightSource(this.light);
        SoundData impactSound = EGame.i.getDatabase().getTangible<SoundData>(this.configuration.impactSound);
        // The impact sound plays only when the projectile's world is the game's current world.
        if (impactSound != null && EGame.i.currentWorld == this.currentWorld)
          gc.system.sound.Play(impactSound, this.pos);
        if (this.configuration.impactSprite != null)
        {
          AnimationEffect animationEffect = new AnimationEffect(this.pos.x, this.pos.y, "Sprites/" + this.configuration.impactSprite, (int) this.configuration.impactSpritePixelSize.x, (int) this.configuration.impactSpritePixelSize.y, 0.05f, Animation.ToFrom(0, this.configuration.impactFrameCount), false);
          // The impact animation advances every 0.05 and is shifted back by the entity offset.
          animationEffect.pos = animationEffect.pos - this.offset;
          this.eWorld.spriteEffects.addEffect(EffectDepth.Foreground, animationEffect);
        }
      }
      // Position is zeroed only after sound, sprite and area effect have used it.
      this.pos = new Vector2(0.0f, 0.0f);
      if (this.loopSound != null)
      {
        this.loopSound.Stop();
        this.loopSound = null;
      }
      // pooled is set before removal so the per-frame guards ignore the instance from here on.
      this.pooled = true;
      this.currentWorld.forceRemoveEntity(this);
    }
  }
}
