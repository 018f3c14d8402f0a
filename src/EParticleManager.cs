/*
 * Owns all live particles, plus the emitters it tracks as global or as pooled gib emitters, and
 * steps and draws them only when not running as a server. CreateParticle takes a particle from a
 * free queue or allocates one, up to maxParticles, and appends it to usedParticles; emitters and
 * SpawnParticles then fill it in through Init. Update moves global emitters and enabled gib
 * emitters forward with one shared dt. It then integrates every used particle, covering alpha,
 * roll, scale, velocity, optional friction, a collision trace and bounce. Each particle is put
 * into a per-Image draw list once, and dead particles go back to the queue. Draw walks those lists
 * in one GL quad batch per material; emitters from CreateLocalEmitter are not stored, so nothing
 * here updates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

public class EParticleManager {
    private int activeLights = 0;
    private int maxLights = 10;
    /// <summary>
    /// Count of particles currently in usedParticles: it goes up in CreateParticle and down when a
    /// particle expires, and is compared against maxParticles.
    /// </summary>
    private int activeParticles = 0;
    private int maxParticles = 5000;

    /// <summary>
    /// Loaded in SetupGibs and used as the default data for CreateGibEmitter; it stays null if
    /// SetupGibs returns early.
    /// </summary>
    private ParticleEmitterData gibData;
    public World world;

    /// <summary>
    /// Per-image lists of live particles for Draw: Update adds each particle once, removes it when
    /// it dies, and Draw drops lists that have become empty.
    /// </summary>
    private Dictionary<Image, LinkedList<EParticle>> drawnParticles = new Dictionary<Image, LinkedList<EParticle>>();
    private LinkedList<EParticle> usedParticles = new LinkedList<EParticle>(); // Active particles
    /// <summary>
    /// Expired particles are queued here, and CreateParticle reuses them before allocating new
    /// ones.
    /// </summary>
    private LockFreeQueue<EParticle> freeParticles = new LockFreeQueue<EParticle>();
    private LinkedList<EParticleEmitter> globalEmitters = new LinkedList<EParticleEmitter>(); // Active particles emitters
    /// <summary>
    /// Pool of gib emitters: SetupGibs pre-creates two disabled ones, CreateGibEmitter reuses any
    /// disabled one and adds a new one when all are busy.
    /// </summary>
    private LinkedList<EParticleEmitter> creatureGibs = new LinkedList<EParticleEmitter>();
    private System.Random rand = new System.Random();

    private double lastTime;

    public EParticleManager(World world, int maxParticles) {
        this.world = world; 
        this.maxParticles = maxParticles;

        SetupGibs();
    }

    // utilities
    protected float RandMV(float mean, float variation) {
        return mean + (float)(rand.NextDouble() * 2 * variation - variation);
    }

    /// <summary>
    /// A one-shot burst that needs no emitter. It spawns the same way EParticleEmitter.Update does,
    /// but reads the data directly, uses the given texture and animationFrames, and gives each
    /// particle emitter ID 0. It stops at the first null particle, which happens on a server or at
    /// the particle cap.
    /// </summary>
    public void SpawnParticles(int amount, float rangeModifier, string texture, Vector2 position, Vector2 animationFrames, ParticleEmitterData data) {
        // One image instance is shared by every particle in this burst.
        Image spawnImage = new Image(texture, data.shader);
        for (int i = 0; i < amount; i++) {
            EParticle p = CreateParticle(0);
            if (p == null) {
                return;
            }
            float spawnAngle = RandMV(data.spawnDirection, data.spawnDirectionVar);
            Vector2 spawnVel = Vector2.zero;
            spawnVel.x = Mathf.Cos(spawnAngle * Mathf.Deg2Rad);
            spawnVel.y = Mathf.Sin(spawnAngle * Mathf.Deg2Rad);
            spawnVel *= RandMV(data.spawnSpeed, data.spawnSpeedVar);
            Color spawnColor = Color.Lerp(data.colorMin, data.colorMax, (float)rand.NextDouble());

            p.physics = data.physicsSimulated;
            if(data.physicsSimulated) {
                p.bounciness = data.bounciness;
                p.minBounceVelocity = data.minBounceVelocity;
            }
            p.gravity = data.gravity;
            p.animationFrames = animationFrames;
            p.friction = data.friction;

            p.physicsSize = data.physicsSize;
            p.roll = RandMV(data.spawnRotation, data.spawnRotationVar);
            p.deltaRoll = RandMV(data.deltaRotation, data.deltaRotationVar);


            if(data.particleAnimationType == ParticleAnimationType.RandomFrame) {
                p.setAnimationFrame = data.frameIndexes[rand.Next(0, data.frameIndexes.Length)];
            }
            else {
                p.setAnimationFrame = -1;
            }

            // rangeModifier scales the spawn radius, e.g. range 4 with variation 0 and modifier
            // 0.5 places particles about 2 units from position.
            Vector2 spawnPos = RandomExtensions.Direction(rand) * (RandMV(data.spawnRange, data.spawnRangeVar) * rangeModifier);
            spawnPos += position;

            p.Init(spawnPos, spawnVel, data.acceleration, spawnColor, data.spawnAlpha, data.deathAlpha, p.roll, p.deltaRoll, RandMV(data.scale, data.scaleVar), data.deltaScale, RandMV(data.lifeTime, data.lifeTimeVar), (float)gc.system.Time, 0, spawnImage);
        }
    }

    /// <summary>
    /// The emitter is not added to any list and Enabled starts false, so it spawns nothing until
    /// the caller enables it and calls its Update.
    /// </summary>
    public EParticleEmitter CreateLocalEmitter(Vector2 position, ParticleEmitterData emitterData) {
        EParticleEmitter e = new EParticleEmitter(position, this, emitterData);
        return e;
    }

    /// <summary>
    /// Update removes a global emitter only when its emitterLife is exactly 0 and it is disabled;
    /// an emitter created with no positive life never disables itself, so it stays listed.
    /// </summary>
    public EParticleEmitter CreateGlobalEmitter(Vector2 position, ParticleEmitterData emitterData) {
        EParticleEmitter e = new EParticleEmitter(position, this, emitterData);
        globalEmitters.AddLast(e);
        e.Enabled = true;
        return e;
    }

    public void CreateGibEmitter(Vector2 position, string gibSheet, ParticleEmitterData optionalData = null) {
        // With no data given, the stored gib data is used, which is null when SetupGibs found no
        // game instance.
        if(optionalData == null) {
            optionalData = gibData;
        }
        // The first disabled gib emitter is reused. Clearing lastTime and calling Update only
        // stamps the current time, because Update returns early when lastTime is zero. Reset then
        // applies the new position, life and sprite sheet before the emitter is enabled again.
        for (LinkedListNode<EParticleEmitter> node = creatureGibs.First; node != null; node = node.Next) {
            if(!node.Value.Enabled) {
                node.Value.lastTime = 0;
                node.Value.Update();
                node.Value.Reset(position, optionalData, gibSheet);
                node.Value.Enabled = true;
                return;
            }
        }
        // When every pooled emitter is busy the pool grows by one; ChangeSprite swaps the data's
        // sprite for gibSheet and keeps the shader.
        EParticleEmitter newEmitter = new EParticleEmitter(position, this, optionalData);
        newEmitter.ChangeSprite(gibSheet);
        creatureGibs.AddLast(newEmitter);
        newEmitter.Enabled = true;
    }

    /// <summary>
    /// Does nothing without EGame.i; otherwise loads the gib data by key and pre-creates two
    /// disabled emitters for CreateGibEmitter to reuse.
    /// </summary>
    private void SetupGibs() {
        if(EGame.i == null) {
            return;
        }
        gibData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("particle_cHumanoidGibs");
        EParticleEmitter newEmitter = new EParticleEmitter(Vector2.zero, this, gibData);
        newEmitter.Enabled = false;
        creatureGibs.AddLast(newEmitter);
        newEmitter = new EParticleEmitter(Vector2.zero, this, gibData);
        newEmitter.Enabled = false;
        creatureGibs.AddLast(newEmitter);
    }

    public void Update() {
        if (gc.net.IsServer) {
            return;
        }
        // The first call only records the time, so the first dt is measured between two real
        // updates.
        if (lastTime == 0) {
            lastTime = Timer.time;
            return;
        }
        float dt = (float)(Timer.time - lastTime);

        // The next node is saved before Remove, so the walk continues after an emitter is
        // unlinked.
        LinkedListNode<EParticleEmitter> node = globalEmitters.First;
        while (node != null) {
            EParticleEmitter e = node.Value;
            e.Update(dt);
            // Emitters count their life down to exactly zero and then disable themselves.
            if (e.emitterLife == 0 && !e.Enabled) {
                LinkedListNode<EParticleEmitter> tmp = node.Next; // Preserve our next reference or we won't find it!
                globalEmitters.Remove(node);
                node = tmp;
            }
            else {
                node = node.Next;
            }
        }

        // Only enabled gib emitters advance; disabled ones wait in the pool for CreateGibEmitter.
        node = creatureGibs.First;
        for (; node != null; node = node.Next) {
            if (node.Value.Enabled) {
                node.Value.Update(dt);
            }
        }

        // Update existing particles
        LinkedListNode<EParticle> p = usedParticles.First;
        while (p != null) {
            EParticle particle = p.Value;
            // Alpha changes by deltaAlpha per second and is copied into color, which Draw passes
            // to GL.Color.
            particle.alpha += particle.deltaAlpha * dt;
            particle.color.a = particle.alpha;
            particle.roll += particle.deltaRoll * dt;
            particle.scale += particle.deltaScale * dt;
            particle.velocity += particle.acceleration * dt;
            // Gravity is added to the y velocity on top of the general acceleration.
            particle.velocity.y += particle.gravity * dt;

            if (particle.physics) {
                // update positing with physics
                float fricVel = particle.friction * dt;
                if (particle.velocity.x - fricVel > 0.0f) {
                    particle.velocity.x -= fricVel;
                }
                else if (particle.velocity.x + fricVel < 0.0f) {
                    particle.velocity.x += fricVel;
                }

                if (particle.velocity.y - fricVel > 0.0f) {
                    particle.velocity.y -= fricVel;
                }
                else if (particle.velocity.y + fricVel < 0.0f) {
                    particle.velocity.y += fricVel;
                }

                Vector2 displacement = particle.velocity * dt;
                // With a world, the collision map sweeps the particle's physicsSize box along the
                // displacement; without one, the position is simply advanced by the displacement.
                TraceResult traceResult = new TraceResult();
                if (world != null) {
                    traceResult = world.collisionMap.trace(particle.position.x, particle.position.y, displacement.x, displacement.y,
                    particle.physicsSize.x, particle.physicsSize.y, true, CollisionType.None, true);
                }
                else {
                    traceResult.pos = particle.position + displacement;
                }
                
                // On a blocked axis the velocity bounces only if bounciness is positive and the
                // speed exceeds minBounceVelocity: bounciness 0.5 turns vy 6 into -3, while vy 0.8
                // with a minimum of 1 is set to 0.
                if(traceResult.collision.y) {
                    if(particle.bounciness > 0f && Mathf.Abs(particle.velocity.y) > particle.minBounceVelocity) {
                        particle.velocity.y *= -particle.bounciness;
                    }
                    else {
                        particle.velocity.y = 0.0f;
                    }
                }
                if (traceResult.collision.x) {
                    if (particle.bounciness > 0f && Mathf.Abs(particle.velocity.x) > particle.minBounceVelocity) {
                        particle.velocity.x *= -particle.bounciness;
                    }
                    else {
                        particle.velocity.x = 0.0f;
                    }
                }
                particle.position = traceResult.pos;
            }
            else {
                particle.position += particle.velocity * dt;
            }
            particle.lifeTime -= dt;
            // drawBatched keeps a particle from being added to its image list more than once;
            // particles with no image are never listed and so never drawn.
            if (!particle.drawBatched && particle.image != null) {
                if(!drawnParticles.ContainsKey(particle.image)) {
                    drawnParticles.Add(particle.image, new LinkedList<EParticle>());
                }
                drawnParticles[particle.image].AddLast(particle);
                particle.drawBatched = true;
            }

            // lifeTime is what is left of the particle's life.
            if (particle.lifeTime < 0) {
                LinkedListNode<EParticle> next = p.Next;
                freeParticles.Enqueue(particle); // Recycle used particles
                usedParticles.Remove(p);
                p = next;
                activeParticles--;
                if(particle.drawBatched) {
                    drawnParticles[particle.image].Remove(particle);
                }
            }
            else {
                p = p.Next;
            }
        }

        lastTime = Timer.time;
    }

    public void Draw(int xstart, int ystart, int xrange, int yrange) {
        if (gc.net.IsServer) {
            return;
        }
        // Empty lists are collected and removed after the loop, because the dictionary cannot be
        // changed while foreach is enumerating it.
        List<Image> removeImages = new List<Image>();
        foreach(KeyValuePair<Image, LinkedList<EParticle>> keyVal in drawnParticles) {
            // Images without a material are skipped but keep their lists.
            if (keyVal.Key.material == null) {
                continue;
            }
                
            LinkedListNode<EParticle> p = keyVal.Value.First;
            if (p == null) {
                removeImages.Add(keyVal.Key);
                continue;
            }
            
            // Binds the material's first pass, then submits every particle of this image as
            // immediate-mode quads tinted by each particle's colour.
            keyVal.Key.material.SetPass(0);
            GL.Begin(GL.QUADS);
            
            while (p != null) {
                EParticle particle = p.Value;
                GL.Color(particle.color);

                float offsetX = 0f;
                float offsetY = 0f;

                // animationFrames of (1,1) draws the whole image. Otherwise the image is treated
                // as a sheet of x columns by y rows, with tile sizes found by integer division,
                // e.g. a 128x64 image with (4,2) gives 32x32 tiles.
                if (particle.animationFrames == Vector2.one) {
                    particle.image.draw(particle.position.x + offsetX, particle.position.y + offsetY, 0, 0, particle.scale);
                }
                else {
                    int spriteWidth = (int)(particle.image.width / particle.animationFrames.x);
                    int spriteHeight = (int)(particle.image.height / particle.animationFrames.y);
                    // Frame -1 animates by the share of life used: 8 frames with a quarter of
                    // totalLifeTime gone give ceil(8 * 0.25) = 2, and a fresh particle gives frame
                    // 0.
                    if (particle.setAnimationFrame == -1) {
                        int totalFrames = (int)particle.animationFrames.x * (int)particle.animationFrames.y;
                        float itemLifePercentage = 1.0f - (particle.lifeTime / particle.totalLifeTime);
                        int frameToDraw = Mathf.CeilToInt(totalFrames * itemLifePercentage);
                        particle.image.drawTile(particle.position.x + offsetX, particle.position.y + offsetY, frameToDraw, spriteWidth, spriteHeight, 0, 0, false, false, particle.roll, particle.scale);
                    }
                    else {
                        particle.image.drawTile(particle.position.x + offsetX, particle.position.y + offsetY, particle.setAnimationFrame, spriteWidth, spriteHeight, 0, 0, false, false, particle.roll, particle.scale);
                    }
                    
                }
                
                p = p.Next;
            }
            
            GL.End();
        }

        foreach(Image img in removeImages) {
            drawnParticles.Remove(img);
        }
    }

    /// <summary>
    /// Returns null on a server or at the cap. Otherwise a recycled or new particle is counted,
    /// tagged with the emitter ID and appended to usedParticles; the caller then fills it in
    /// through Init.
    /// </summary>
    public EParticle CreateParticle(int emitterID) {
        if (gc.net.IsServer) {
            return null;
        }
        if (activeParticles >= maxParticles) {
            return null;
        }
        EParticle p = null;

        if (!freeParticles.TryDequeue(out p)) {
            p = new EParticle();
        }
        
        activeParticles++;
        p.emitterID = emitterID;
        usedParticles.AddLast(p);
        return p;
    }
}
