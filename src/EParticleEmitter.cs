/*
 * A particle emitter that copies its spawn parameters from a ParticleEmitterData and spawns
 * particles through its EParticleManager each time Update runs. Update multiplies the elapsed time
 * by a randomized rate to get a whole number of particles and keeps the leftover fraction in
 * SpawnRemainder. It then takes particles from the manager and gives each a randomized direction,
 * speed, colour, rotation, scale, life and position around the emitter. A positive emitterLife
 * counts down and disables the emitter when it reaches zero; a life of zero or less never counts
 * down. Reset and ChangeSprite let the manager reuse an emitter with a new position, life or
 * image.
 */
using UnityEngine;

public class EParticleEmitter {
    /// <summary>
    /// One generator shared by every emitter instance; RandMV, the colour mix, the frame pick and
    /// the spawn position all draw from it.
    /// </summary>
    private static System.Random rand = new System.Random();
    
    public float emitterLife { get; set; }
    public Vector2 position { get; set; }

    public float spawnRate { get; set; }
    public float spawnRateVar { get; set; }
    public float spawnSpeed { get; set; }
    public float spawnSpeedVar { get; set; }
    public float spawnDirection { get; set; }
    public float spawnDirectionVar { get; set; }
    public float spawnRotation { get; set; }
    public float spawnRotationVar { get; set; }
    public float deltaRotation { get; set; }
    public float deltaRotationVar { get; set; }
    public Vector2 acceleration { get; set; }
    public Color colorMin { get; set; }
    public Color colorMax { get; set; }
    public float spawnAlpha { get; set; }
    public float deathAlpha { get; set; }
    public float lifeTime { get; set; }
    public float lifeTimeVar { get; set; }
    public float scale { get; set; }
    public float scaleVar { get; set; }
    public float deltaScale { get; set; }

    /// <summary>
    /// Each constructed emitter takes the current value as its ID and bumps it, so the first
    /// emitter gets 0; the ID is passed to CreateParticle and Init so particles carry their
    /// emitter's ID.
    /// </summary>
    private static int nextID;
    private int ID;

    /// <summary>
    /// Fraction of a particle carried between updates, e.g. rate 30 and dt 0.05 give 1.5: one
    /// particle spawns and 0.5 is kept, so the next identical frame gives 2.0 and spawns two.
    /// </summary>
    private float SpawnRemainder;

    public float spawnRange;

    public float spawnRangeVar;

    public Image image;

    public bool physics;

    public float bounciness;

    public float minBounceVelocity;

    public float gravity;

    public float friction;

    public Vector2 physicsSize;

    public ParticleAnimationType particleAnimationType;

    public Vector2 animationFrames;

    public int[] frameIndexes;

    public Color32 particleLight;

    /// <summary>
    /// Timer.time of the last completed update; zero means not started, so the next Update only
    /// records the time.
    /// </summary>
    public double lastTime;

    public virtual bool Enabled { get; set; }
    
    /// <summary>
    /// With null data this logs and returns early, leaving every parameter at its default, the
    /// manager unset and nextID unchanged.
    /// </summary>
    public EParticleEmitter(Vector2 position, EParticleManager manager, ParticleEmitterData emitterData) {
        if (emitterData == null) {
            Debug.LogError("No emitter data");
            return;
        }
        ID = nextID++;
        this.position = position; 
        spawnRate = emitterData.spawnRate;
        spawnRateVar = emitterData.spawnRateVar;
        emitterLife = emitterData.emitterLife;
        spawnSpeed = emitterData.spawnSpeed;
        spawnSpeedVar = emitterData.spawnSpeedVar;
        spawnDirection = emitterData.spawnDirection;
        spawnDirectionVar = emitterData.spawnDirectionVar;
        spawnRotation = emitterData.spawnRotation;
        spawnRotationVar = emitterData.spawnRotationVar;
        deltaRotation = emitterData.deltaRotation;
        deltaRotationVar = emitterData.deltaRotationVar;
        acceleration = emitterData.acceleration;
        colorMin = emitterData.colorMin;
        colorMax = emitterData.colorMax;
        spawnAlpha = emitterData.spawnAlpha;
        deathAlpha = emitterData.deathAlpha;
        lifeTime = emitterData.lifeTime;
        lifeTimeVar = emitterData.lifeTimeVar;
        scale = emitterData.scale;
        scaleVar = emitterData.scaleVar;
        deltaScale = emitterData.deltaScale;
        physics = emitterData.physicsSimulated;
        bounciness = emitterData.bounciness;
        minBounceVelocity = emitterData.minBounceVelocity;
        gravity = emitterData.gravity;
        physicsSize = emitterData.physicsSize;
        spawnRange = emitterData.spawnRange;
        spawnRangeVar = emitterData.spawnRangeVar;
        // The image is built from the data's sprite and shader; ChangeSprite and Reset later
        // replace it.
        image = new Image(emitterData.sprite, emitterData.shader);
        particleAnimationType = emitterData.particleAnimationType;
        animationFrames = emitterData.animationFrames;
        frameIndexes = emitterData.frameIndexes;
        particleLight = emitterData.particleLight;
        friction = emitterData.friction;
        this.manager = manager;
    }

    private EParticleManager manager;

    /// <summary>
    /// A preDelta of zero makes the emitter measure its own elapsed time from lastTime;
    /// EParticleManager.Update passes its shared frame dt instead.
    /// </summary>
    public void Update(float preDelta = 0.0f) {
        // The first call after construction, or after lastTime is set back to zero, only stamps
        // the time and spawns nothing.
        if(lastTime == 0) {
            lastTime = Timer.time;
            return;
        }
        float deltaTime = 0.0f;
        if (preDelta == 0) {
            deltaTime = (float)(Timer.time - lastTime);
        }
        else {
            deltaTime = preDelta;
        }

        float spawnPer = SpawnRemainder + (RandMV(spawnRate, spawnRateVar) * deltaTime);
        int spawnNum = (int)spawnPer;
        SpawnRemainder = spawnPer - spawnNum;
        // At most 20 particles spawn per update; whole particles above 20 are dropped, since only
        // the fractional part is kept in SpawnRemainder.
        if (spawnNum > 20) {
            spawnNum = 20;
        }
        if(SpawnRemainder > 20) {
            SpawnRemainder = 20;
        }
        while (spawnNum-- > 0) {
            EParticle p = null;
            // A disabled emitter leaves Update here, before the life countdown and before lastTime
            // is refreshed.
            if (!Enabled) {
                return;
            }
            // The manager returns null on a server or when its particle cap is reached, and the
            // else branch then ends the loop.
            p = manager.CreateParticle(ID);
            if (p != null) {
                // The angle is in degrees: direction 90 with variation 0 gives the unit vector
                // (0,1), which is then scaled by the randomized speed.
                float spawnAngle = RandMV(spawnDirection, spawnDirectionVar);
                Vector2 spawnVel = Vector2.zero;
                spawnVel.x = Mathf.Cos(spawnAngle * Mathf.Deg2Rad);
                spawnVel.y = Mathf.Sin(spawnAngle * Mathf.Deg2Rad);
                spawnVel *= RandMV(spawnSpeed, spawnSpeedVar);
                // A single random factor blends all four channels, so colours fall on the straight
                // line between colorMin and colorMax.
                Color spawnColor = Color.Lerp(colorMin, colorMax, (float)rand.NextDouble());

                p.physics = physics;
                if (physics) {
                    p.bounciness = bounciness;
                    p.minBounceVelocity = minBounceVelocity;
                }
                p.gravity = gravity;
                p.animationFrames = animationFrames;
                p.friction = friction;

                p.physicsSize = physicsSize;
                p.roll = RandMV(spawnRotation, spawnRotationVar);
                p.deltaRoll = RandMV(deltaRotation, deltaRotationVar);

                // RandomFrame pins the particle to one random entry of frameIndexes; -1 tells Draw
                // to animate the frame by how much of the particle's life has passed.
                if(particleAnimationType == ParticleAnimationType.RandomFrame) {
                    p.setAnimationFrame = frameIndexes[rand.Next(0, frameIndexes.Length)];
                }
                else {
                    p.setAnimationFrame = -1;
                }

                // The offset from the emitter is a direction from RandomExtensions.Direction
                // scaled by a randomized range.
                Vector2 spawnPos = RandomExtensions.Direction(rand) * RandMV(spawnRange, spawnRangeVar);
                spawnPos += position;

                // Roll and deltaRoll were already randomized onto p above and are passed back into
                // Init unchanged.
                p.Init(spawnPos, spawnVel, acceleration, spawnColor, spawnAlpha, deathAlpha, p.roll, p.deltaRoll, RandMV(scale, scaleVar), deltaScale, RandMV(lifeTime, lifeTimeVar), (float)gc.system.Time, ID, image);
            }
            else {
                spawnNum = 0;
            }
        }
        if (emitterLife > 0) {
            emitterLife -= deltaTime;
            if (emitterLife <= 0) {
                emitterLife = 0.0f;
                Enabled = false;
            }
        }
        lastTime = Timer.time;
    }
    /// <summary>
    /// Returns a value between mean - variation and mean + variation, e.g. mean 10 and variation 2
    /// give 8 up to (but not including) 12.
    /// </summary>
    protected float RandMV(float mean, float variation) {
        return mean + (float)(rand.NextDouble() * 2 * variation - variation);
    }

    /// <summary>
    /// Only the position, emitterLife, lifeTime, lifeTimeVar and image are refreshed; every other
    /// spawn parameter keeps its constructor value, and the image uses spriteString instead of the
    /// data's sprite.
    /// </summary>
    public void Reset(Vector2 position, ParticleEmitterData emitterData, string spriteString) {
        this.position = position;
        emitterLife = emitterData.emitterLife;
        lifeTime = emitterData.lifeTime;
        lifeTimeVar = emitterData.lifeTimeVar;
        image = new Image(spriteString, emitterData.shader);
    }

    /// <summary>
    /// The new image keeps the current image's shader.
    /// </summary>
    public void ChangeSprite(string spriteString)
    {
        image = new Image(spriteString, image.shader);
    }
}
