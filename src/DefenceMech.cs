/*
 * Drives a mech vehicle each frame. init copies stats from the vehicle's data record and builds
 * four arm sprite effects, an idle and a firing version of an inner and an outer arm. It also
 * builds one projectile configuration. update turns the rider's input into horizontal
 * acceleration, jumps, sounds and animation, and aims the arms at the rider's target position.
 * While fire is held, each expiry of shotTimer launches two explosive projectiles along the arms'
 * stored forward vectors, and landing after being airborne calls AoEDamage. OnActivated starts or
 * stops a looping run sound, which update scales by speed and onKill stops.
 */
using System;

using UnityEngine;

using f=CleverLocalize.Lookup;

[Factory("Vehicle", "DefenceMech")]
public class DefenceMech : ScriptedEntityBehaviour
{
    /// <summary>
    /// Idle outer arm; it is never added to the effect list and shows only while assigned as the
    /// vehicle's backgroundLayer, where it swaps with armFireOuter.
    /// </summary>
    private AnimationEffect armOuter            = null;
    private AnimationEffect armFireOuter           = null;
    /// <summary>
    /// Idle inner arm; it lives in the entity's effect list, and its visibility is toggled opposite
    /// to armFireInner.
    /// </summary>
    private AnimationEffect armInner            = null;
    private AnimationEffect armFireInner        = null;
    /// <summary>
    /// Unit aim directions written by the aiming block at the end of update; the firing code runs
    /// earlier in update, so a volley uses the directions computed in the previous update.
    /// </summary>
    private Vector2 armInnerForward             = Vector2.zero;
    private Vector2 armOuterForward             = Vector2.zero;
    /// <summary>
    /// Gates volleys: shots leave only when this has expired, and it is reset after each volley.
    /// </summary>
    private Timer shotTimer                     = new Timer( 0.2f );

    /// <summary>
    /// Set while airborne; the first standing update afterwards clears it, calls AoEDamage and may
    /// play the landing sound.
    /// </summary>
    private bool WasJumping                     = false;
    /// <summary>
    /// Makes sure only one footstep sound plays per stay on animation frame 0 or 3; any other frame
    /// clears it.
    /// </summary>
    private bool playedFootstep                 = false;
    /// <summary>
    /// Game time of the most recent landing, used to suppress landing sounds closer together than
    /// 0.5.
    /// </summary>
    private double lastStandingTime             = 0;

    /// <summary>
    /// Looping sound started in OnActivated; runSoundPitch and runSoundVolume hold its starting
    /// values, so update scales from a fixed base instead of compounding its own changes.
    /// </summary>
    private SoundInstance runSound              = null;
    private float runSoundPitch                 = 0f;
    private float runSoundVolume                = 0f;

    private VehicleData vData                   = null;

    /// <summary>
    /// Shared by both projectiles of every volley; the damage fields are rewritten just before each
    /// volley.
    /// </summary>
    private nProjectileConfiguration projectileConfig = null;
    /// <summary>
    /// Jumps in the current airborne stretch: 0 on the ground, 1 after the ground jump, and at most
    /// 3 after two mid-air jumps.
    /// </summary>
    private int jumpCount                        = 0;
    
    public override void init()
    {
        var vehicle                      = (Vehicle)scriptedEntity;
        vehicle.isMechanical             = true;
        vehicle.isPlayerInFront          = false;
        // 1.0f / 0.066f evaluates to about 15.15.
        vehicle.mountedPlayerBounce      = 1.0f / 0.066f;
        // The mech starts with full jet pack charges.
        vehicle.jetPackCharges           = vehicle.maxJetPackCharges;
        vehicle.fallingDamageModifier    = 0;
        vData                            = (VehicleData)vehicle.data;

        // first set stats
        scriptedEntity.friction          = vData.vehicleFriction;
        scriptedEntity.maxVel            = vData.vehicleMaxVel;
        scriptedEntity.maxHealth         = vData.maxHealth;
        scriptedEntity.maxEnergy         = vData.maxEnergy;
        scriptedEntity.gravityFactor     = vData.gravityFactor;

        // Both inner arm effects sit at local position (1, 5) on the same looked-up sprite sheet;
        // the idle one holds frame 0 with a zero frame time, while the firing one cycles frames 2
        // to 5 every 0.066.
        armInner                            = new AnimationEffect( 1, 5, f.S.A.get( "6B8B9932" ), 224, 96, 0.0f, new int[1] { 0 } );
        // All four arms share pivot (-2, 0), so their rotations line up when the idle and firing
        // versions swap.
        armInner.pivot                      = new Vector2( -2, 0 );
        // Only the inner arms go into the entity's effect list; the outer arms are shown by
        // assigning one of them to backgroundLayer.
        this.scriptedEntity.effects.addEffect( EffectDepth.Last, this.armInner );
        
        armFireInner                        = new AnimationEffect( 1, 5, f.S.A.get( "6B8B9932" ), 224, 96, 0.066f, new int[4] { 2,3,4,5 } );
        armFireInner.pivot                  = new Vector2( -2, 0 );
        this.scriptedEntity.effects.addEffect( EffectDepth.Last, this.armFireInner );
        // Hidden until fire is held.
        armFireInner.visible                = false;

        // Outer arms sit at (3, 5.25) and follow the same idle and firing frame pattern as the
        // inner ones.
        armFireOuter                        = new AnimationEffect( 3, 5.25f, f.S.A.get( "6B8B9932" ), 224, 96, 0.066f, new int[4] { 2,3,4,5 } );
        armFireOuter.pivot                  = new Vector2( -2, 0 );
        
        armOuter                            = new AnimationEffect( 3, 5.25f, f.S.A.get( "6B8B9932" ), 224, 96, 0.0f, new int[1] { 0 } );
        armOuter.pivot                      = new Vector2( -2, 0 );
        // Starts with the idle outer arm shown.
        vehicle.backgroundLayer             = this.armOuter;

        vehicle.directionFlip               = false;
        
        // The configuration is built once from a ProjectileData record fetched by a looked-up
        // GUID; the damage amounts are left for the firing code to fill in.
        var projectileData                  = EGame.i.getDatabase().getTangible<ProjectileData>( f.S.A.get( "DB5E1F52" ) );
        this.projectileConfig               = new nProjectileConfiguration();
        this.projectileConfig.spriteSheet   = projectileData.sprite;
        this.projectileConfig.animFrames    = projectileData.animFrames;
        this.projectileConfig.damageType    = DamageType.Explosive;
        this.projectileConfig.size          = projectileData.colliderSize;
        this.projectileConfig.knockBackStrength = 10.0f;
        this.projectileConfig.impactSprite  = projectileData.impactFX;
        this.projectileConfig.impactFrameCount = projectileData.impactFrames;
        // 1.0f / 20.0f gives an impact frame time of 0.05.
        this.projectileConfig.impactFps     = 1.0f/20.0f;
        this.projectileConfig.impactSound   = projectileData.impactSound;
        this.projectileConfig.impactSpritePixelSize = projectileData.baseImpactSize;
        // Projectile velocity therefore comes only from the arm direction times 100, not from the
        // mech's motion.
        this.projectileConfig.inheritOwnerVelocity = false;
    }
    
    public override void update()
    {
        var vehicle = (Vehicle)scriptedEntity;

        // Acceleration is rebuilt from zero every update, so without input it stays zero.
        scriptedEntity.accel.x = 0;
        scriptedEntity.accel.y = 0;

        // Without energy, input is ignored and horizontal velocity is not cleared, so the mech
        // keeps whatever velocity it already has.
        if( vehicle.energy > 0 )
        {
            if( vehicle.mountedPlayer != null )
            {
                // Holding both directions cancels out to zero acceleration.
                if( vehicle.moveLeft )
                    scriptedEntity.accel.x -= vehicle.vehicleAccel.x;
                if( vehicle.moveRight )
                    scriptedEntity.accel.x += vehicle.vehicleAccel.x;
            }

            // && binds tighter than ||, so horizontal velocity is zeroed when there is no input
            // and vel.y is zero, or when input opposes the current motion. Example: vel.x = 4 and
            // the rider presses left, giving a negative accel.x; vel.x is set to 0 at once, and
            // leftward speed builds from there.
            if( scriptedEntity.accel.x == 0 && scriptedEntity.vel.y == 0 || 
                (scriptedEntity.accel.x > 0 && scriptedEntity.vel.x < 0) ||
                (scriptedEntity.accel.x < 0 && scriptedEntity.vel.x > 0) )
            {
                scriptedEntity.vel.x = 0;
            }
        }

        // Touching ground restores the full jump allowance.
        if( vehicle.standing )
            jumpCount = 0;

        // Ground jump needs standing and vel.y >= 0; subtracting jumpAccel sends the mech upward,
        // since negative y is up in this code.
        if( vehicle.jumpAction && vehicle.standing && scriptedEntity.vel.y >= 0 )
        {
            jumpCount = 1;
            gc.system.sound.Play( EGame.i.getDatabase().getTangible<SoundData>(vData.jumpSound), vehicle.pos );
            scriptedEntity.vel.y -= vehicle.jumpAccel;
        }
        // Mid-air jumps. The !standing test stops this firing in the same update as the ground
        // jump, because standing is still true then. Example: after the ground jump jumpCount is
        // 1, a second press sets it to 2 and subtracts 2 × jumpAccel, and a third subtracts 3 ×
        // jumpAccel. With jumpCount at 3, no more jumps are possible until landing. Each one also
        // needs vel.y > -2.
        if( jumpCount == 1 || jumpCount == 2)
        {
            if( !vehicle.standing && vehicle.jumpAction && scriptedEntity.vel.y > -2 )
            {
                jumpCount++;
                gc.system.sound.Play( EGame.i.getDatabase().getTangible<SoundData>(vData.jumpSound), vehicle.pos );
                scriptedEntity.vel.y -= vehicle.jumpAccel * jumpCount;
            }
        }



        // Any airborne update arms the landing logic further down.
        if( !vehicle.standing )
        {
            WasJumping = true;
        }
        else
        {
            // Footsteps play on animation frames 0 and 3 while the mech has any velocity,
            // including vertical velocity.
            if( vehicle.currentAnim.frame == 3 || vehicle.currentAnim.frame == 0 )
            {
                if(!playedFootstep && scriptedEntity.vel != Vector2.zero)
                {
                    playedFootstep = true;
                    gc.system.sound.Play(
                        EGame.i.getDatabase().getTangible<SoundData>( f.S.A.get( "741EC766" ) ), 
                        scriptedEntity.pos );
                }
            }
            else
                playedFootstep = false;
        }

        // Stopped, the pitch drops to 75% of base and the volume to 50%. Moving, both rise
        // linearly with |vel.x / maxVel.x|. Example: base pitch 1, vel.x = -3 and maxVel.x = 6
        // give ratio 0.5, so the pitch is 1.5 and the volume is 1.5 × base; at full speed both
        // double.
        if( this.runSound != null )
        {
            this.runSound.Position = this.scriptedEntity.pos;
            if( this.scriptedEntity.vel.x == 0 )
            {
                this.runSound.Pitch = this.runSoundPitch * 0.75f;
                this.runSound.Volume = this.runSoundVolume * 0.5f;
            }
            else
            {
                float speedRatio = Mathf.Abs( this.scriptedEntity.vel.x / this.scriptedEntity.maxVel.x );
                this.runSound.Pitch = this.runSoundPitch + (this.runSoundPitch*speedRatio);
                this.runSound.Volume = this.runSoundVolume + (this.runSoundVolume*speedRatio);
            }
        }

        // Landing: AoEDamage runs on every landing, and the sound only plays when a land sound is
        // configured.
        if( vehicle.standing && WasJumping )
        {
            WasJumping = false;
            AoEDamage( vehicle );
            
            //playSound
            if( gc.system.Time - lastStandingTime > 0.5 && vData.landSound != String.Empty )
                gc.system.sound.Play( 
                    EGame.i.getDatabase().getTangible<SoundData>(vData.landSound), vehicle.pos );
            // Updated on every landing, so the 0.5 gap is measured between consecutive landings,
            // including those that played no sound.
            lastStandingTime = gc.system.Time;
        }
        
        
        //energy
        vehicle.currentEnergyDrain = 0;
        // Drain is reset each update and charged only while moving horizontally or airborne.
        if( scriptedEntity.vel.x != 0 || !vehicle.standing )
            vehicle.currentEnergyDrain += vehicle.runningFuelCost;
        
        
        //anims
        string animName = f.S.A.get( "E61F76EF" );
        // Later checks override earlier ones, so airborne beats moving and moving beats the
        // default animation.
        if( vehicle.vel.x != 0 )
            animName = f.S.A.get( "F2AE7A2F" );
        if( !vehicle.standing )
            animName = f.S.A.get( "F27CE566" );
        vehicle.SetAnimation( animName );

        // With nobody mounted, the aim point stays at (0, 0), so the arms turn toward the world
        // origin.
        Vector2 MouseLocation = new Vector2(0,0);
        if( vehicle.mountedPlayer != null)
        {
            MouseLocation = vehicle.mountedPlayer.GetTargetPosition();
        }


        // The body faces the aim point: a target left of the mech flips it, a target to the right
        // unflips it, and an equal x leaves it as it was.
        if( scriptedEntity.currentAnim.flipX == false  && (MouseLocation.x < scriptedEntity.pos.x) )
            scriptedEntity.currentAnim.flipX = true;
        if( scriptedEntity.currentAnim.flipX == true   && (MouseLocation.x > scriptedEntity.pos.x) )
            scriptedEntity.currentAnim.flipX = false;  
        // While fire is held, the firing sprites replace the idle ones; the aiming below still
        // moves all four.
        if( vehicle.fire )
        {
            vehicle.backgroundLayer   = this.armFireOuter;
            this.armFireInner.visible = true;
            this.armInner.visible     = false;

            if( this.shotTimer.expired() )
            {
                // Direct hit damage is zeroed, so each projectile delivers vData.damage only as
                // area damage within range 7.
                this.projectileConfig.healthDamageAmount = 0;
                this.projectileConfig.areaHealthDamage = vData.damage;
                this.projectileConfig.areaRange = 7;


                //fire missiles
                var FireShotInnerPos                           = this.scriptedEntity.pos + this.armFireInner.pos;
                // Speed is 100 times the unit direction from the previous update's aim.
                var FireShotInnerVelocity                      = this.armInnerForward * 100;
                // Only the inner shot plays the firing sound; the outer shot launches silently.
                gc.system.sound.Play( EGame.i.getDatabase().getTangible<SoundData>( f.S.A.get( "5A24201F" ) ), FireShotInnerPos );
                var FireShotInner                              = nProjectile.CreateProjectile( FireShotInnerPos, FireShotInnerVelocity, 0.5f, vehicle.mountedPlayer, this.projectileConfig, vehicle.mountedPlayer.EOSWorld );
                // Shots take the rider's faction and are forced to a 1 by 1 size after creation,
                // whatever size the configuration carries.
                FireShotInner.factionID                        = vehicle.mountedPlayer.factionID;
                FireShotInner.placeableCollides                = CollisionType.B;
                FireShotInner.size.x                           = 1;
                FireShotInner.size.y                           = 1;

                //fire shells
                var FireShotOuterPos                           = this.scriptedEntity.pos + this.armFireOuter.pos;
                var FireShotOuterVelocity                      = this.armOuterForward * 100;
                var FireShotOuter                              = nProjectile.CreateProjectile( FireShotOuterPos, FireShotOuterVelocity, 0.5f, vehicle.mountedPlayer, this.projectileConfig, vehicle.mountedPlayer.EOSWorld );
                FireShotOuter.factionID                        = vehicle.mountedPlayer.factionID;
                FireShotOuter.placeableCollides                = CollisionType.B;
                FireShotOuter.size.x                           = 1;
                FireShotOuter.size.y                           = 1;

                // Both shots share one reset, so they always leave together.
                this.shotTimer.reset();
            }
        }
        else 
        {
            // Releasing fire restores the idle sprites at once.
            vehicle.backgroundLayer     = this.armOuter;
            this.armFireInner.visible   = false;
            this.armInner.visible       = true;
        }
    
        // Arm layout depends on facing: facing right uses no flips and offsets (3, 5.25) and (1,
        // 5), while facing left flips the sprites and uses (3.8, 5.25) and (4.5, 5). Positions are
        // reassigned every update, which also discards the previous bob so it never accumulates.
        if( scriptedEntity.currentAnim.flipX == false )
        {
            this.armOuter.flipY         = false;
            this.armOuter.flipX         = false;
            this.armFireOuter.flipY     = false;
            this.armFireOuter.flipX     = false;
            this.armInner.flipY         = false;
            this.armInner.flipX         = false;
            this.armFireInner.flipY     = false;
            this.armFireInner.flipX     = false;
            this.armOuter.pos           = new Vector2( 3, 5.25f );
            this.armFireOuter.pos       = new Vector2( 3, 5.25f );
            this.armInner.pos           = new Vector2( 1, 5 );
            this.armFireInner.pos       = new Vector2( 1, 5 );
        
            // Aim is the normalized vector from the arm's world position to the target, and Atan2
            // turns it into degrees. Example: a target 10 to the right and 10 further in +y gives
            // about (0.707, 0.707), which is 45 degrees.
            var aim                     = MouseLocation - (this.scriptedEntity.pos + this.armOuter.pos);
            aim.Normalize();
            this.armOuterForward        = aim;
            this.armOuter.angle         = Mathf.Atan2( aim.y, aim.x ) * Mathf.Rad2Deg;
            // Adds a vertical bob of at most 1/200 = 0.005 that follows game time; the inner arm
            // adds a constant phase offset, so the two arms do not move in step.
            this.armOuter.pos.y        += Mathf.Cos( Time.time * 10 ) * (1.0f/200.0f);  

            aim                         = MouseLocation - (this.scriptedEntity.pos + this.armInner.pos);
            aim.Normalize();
            this.armInnerForward        = aim;
            this.armInner.angle         = Mathf.Atan2( aim.y, aim.x ) * Mathf.Rad2Deg;
            this.armInner.pos.y        += Mathf.Cos( Time.time * 10 + 1337 ) * (1.0f/200.0f);

            // The firing sprites copy the idle arms' angles, so swapping them does not change the
            // shown direction.
            this.armFireOuter.angle      = this.armOuter.angle;
            this.armFireOuter.pos.y    += Mathf.Cos( Time.time * 10 ) * (1.0f/200.0f);  
            this.armFireInner.angle     = this.armInner.angle;        
            this.armFireInner.pos.y    += Mathf.Cos( Time.time * 10 + 1337 ) * (1.0f/200.0f);
        }
        else
        {
            this.armOuter.flipY         = true;
            this.armOuter.flipX         = true;
            this.armFireOuter.flipY     = true;
            this.armFireOuter.flipX     = true;
            this.armInner.flipY         = true;
            this.armFireInner.flipY     = true;
            this.armOuter.pos           = new Vector2( 3.8f, 5.25f );
            this.armFireOuter.pos       = new Vector2( 3.8f, 5.25f );
            this.armInner.pos           = new Vector2( 4.5f, 5 );
            this.armFireInner.pos       = new Vector2( 4.5f, 5 );

            // Same aiming as the right-facing branch, measured from the shifted offsets.
            var aim                     = MouseLocation - (this.scriptedEntity.pos + this.armOuter.pos);
            aim.Normalize();
            this.armOuterForward        = aim;            
            this.armOuter.angle         = Mathf.Atan2( aim.y, aim.x ) * Mathf.Rad2Deg;
            this.armOuter.pos.y        += Mathf.Cos( Time.time * 10 ) * (1.0f/200.0f);  

            aim                         = MouseLocation - (this.scriptedEntity.pos + this.armInner.pos);
            aim.Normalize();
            this.armInnerForward        = aim;            
            this.armInner.angle         = Mathf.Atan2( aim.y, aim.x ) * Mathf.Rad2Deg;            
            this.armInner.pos.y        += Mathf.Cos( Time.time * 10 + 1337 ) * (1.0f/200.0f);

            this.armFireOuter.angle      = this.armOuter.angle;
            this.armFireOuter.pos.y    += Mathf.Cos( Time.time * 10 ) * (1.0f/200.0f);  
            this.armFireInner.angle     = this.armInner.angle;        
            this.armFireInner.pos.y    += Mathf.Cos( Time.time * 10 + 1337 ) * (1.0f/200.0f);
        }
    }

    /// <summary>
    /// Landing stomp, run only when the mech is in the current world and has a rider. It collects
    /// entities within 8 of a point 3 along x and 10 along y from the mech. Each entity outside
    /// faction 1 takes 100 kinetic damage credited to the rider, and a blast animation then plays
    /// at that point.
    /// </summary>
    public void AoEDamage( Vehicle vehicle )
    {
        if( EGame.i.currentWorld != vehicle.currentWorld ) 
            return;

        if( vehicle.mountedPlayer == null )
            return;

        // Fixed buffer of 32 passed by reference; slots left null are skipped below.
        var entities = new Entity[32];
        var BlastPoint = new Vector2( vehicle.pos.x + 3, vehicle.pos.y+10 );

        vehicle.currentWorld.getEntitiesInRange( BlastPoint, 8, null, ref entities );

        foreach(Entity current in entities)
        {
            if( current == null ) 
                continue;

            // Faction 1 is spared; DefensePlatform puts itself in faction 1.
            if( current.factionID != 1)   
                current._receiveDamage( DamageType.Kinetic, 100, vehicle.mountedPlayer );
            else
                continue;
        }

        // Blast frames 0 to 3 at 0.05 each, added to the world's sprite effects rather than the
        // mech's.
        AnimationEffect effect = new AnimationEffect(BlastPoint.x, BlastPoint.y, f.S.A.get( "ED9A15ED" ), 256, 96, 0.05f, new int[4] {0,1,2,3}, false);
        vehicle.currentWorld.spriteEffects.addEffect(EffectDepth.Last, effect);
    }

    /// <summary>
    /// Plays the death sound if one is configured and stops the run loop before the base cleanup.
    /// </summary>
    public override void onKill()
    {
        if( vData.deathSound != String.Empty )
            gc.system.sound.Play( 
                EGame.i.getDatabase().getTangible<SoundData>(vData.deathSound), scriptedEntity.pos );
        
        if( this.runSound != null )
            this.runSound.Stop();
        
        base.onKill();
    }

    /// <summary>
    /// Acts on the mounted state as it reads at call time: with a rider present, it stops and drops
    /// the run loop and plays the end sound; with none, it starts the loop and plays the start
    /// sound.
    /// </summary>
    public override void OnActivated( PlayerEntity activator )
    {
        Vehicle vehicle = (Vehicle)this.scriptedEntity;
        
        if( vehicle.mountedPlayer != null )
        {
            if( this.runSound != null )
            {
                this.runSound.Stop();
                // Clearing the field lets the next activation start a fresh loop.
                this.runSound = null;
            }

            if( vData.endSound != String.Empty )
                gc.system.sound.Play( 
                    EGame.i.getDatabase().getTangible<SoundData>(vData.endSound), scriptedEntity.pos );
        }
        else
        {
            // The null check keeps repeated activations from stacking loops.
            if( this.runSound == null && vData.loopSound != String.Empty )
            {
                this.runSound               = gc.system.sound.Play( 
                            EGame.i.getDatabase().getTangible<SoundData>(vData.loopSound), 
                            this.scriptedEntity.pos );
                this.runSound.loop          = true;
                // Base pitch and volume are captured once here; update scales from these.
                this.runSoundPitch          = this.runSound.Pitch;
                this.runSoundVolume         = this.runSound.Volume;
            }

            if( vData.startSound != String.Empty )
                gc.system.sound.Play( 
                    EGame.i.getDatabase().getTangible<SoundData>(((VehicleData)vehicle.data).startSound), 
                    this.scriptedEntity.pos );
        }
    }
}
