/*
 * Drives a beam tool that digs tiles in either the foreground or background layer of the owner's
 * world. Each frame OnDraw raycasts from the muzzle against the collision map to find where the
 * beam stops and whether it struck a diggable tile, stores that in hit and tile, and places the
 * laser visuals. On the next OnUpdate, ControlLaser turns that hit into targetPoint and looks up
 * digSpeed for the tile's terrain. While the left trigger is held, OnUpdate adds up fractional
 * damage over elapsed time, deals whole points to the target and, by the data's beam pattern, to
 * its neighbours, and awards science XP per tile type. OnReload flips the layer and sends it over
 * the network as a client, and OnReceiveMessage applies a received value. OnEquip must run first,
 * since it creates the lasers and casts the tool data every other method reads; OnUnequip and
 * OnExit release lasers and sounds.
 */
using Lidgren.Network;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State here is shared across frames: OnDraw writes start, visualEnd, hit and tile; ControlLaser
/// reads hit and tile to set targetPoint and digSpeed; OnUpdate consumes targetPoint and digSpeed
/// and carries damage remainders from one frame to the next.
/// </summary>
[Factory("Tools", "ToolPick")]
public class ToolPick : Tool
{
    // Variables for fdb-determined laser FX data
    private Laser fgLaserOff;
    /// <summary>
    /// The "Off" beams come from two fixed database entries and the "On" beams from data.laserFX.
    /// OnDraw shows at most one of the four at a time, chosen by layer mode and trigger state.
    /// </summary>
    private Laser bgLaserOff;
    private Laser fgLaserOn;
    private Laser bgLaserOn;

    /// <summary>
    /// deepSound loops at the owner while the trigger is held. crushSound and steamSound start and
    /// stop together and loop at the target tile while digging. endSound plays once on release.
    /// </summary>
    private SoundInstance crushSound;
    private SoundInstance deepSound;
    private SoundInstance steamSound;
    private SoundInstance endSound;
    /// <summary>
    /// Holds the sound entry just looked up before it is played; nothing reads it across frames.
    /// </summary>
    private SoundData _soundData;

    /// <summary>
    /// Trigger state from the previous OnUpdate, so a release is seen on exactly one frame and
    /// endSound plays once per release.
    /// </summary>
    private bool wasLeftDown = false;

    /// <summary>
    /// Created lazily once OnDraw has produced a non-zero visualEnd, then moved each frame, and
    /// removed in OnUnequip.
    /// </summary>
    private DynamicBeamLight LightBeam;
    private EParticleEmitter MuzzleEmitter;
    private ParticleEmitterData particleData;
    /// <summary>
    /// True digs the foreground layer and false the background. OnReload flips it and
    /// OnReceiveMessage overwrites it.
    /// </summary>
    private bool foregroundMode = true;
    /// <summary>
    /// Tile under attack. ControlLaser sets it to the beam's hit tile, or to (-1, -1) when the
    /// trigger is held but nothing diggable was hit, which OnUpdate treats as no target. Releasing
    /// the trigger sets it to (0, 0).
    /// </summary>
    private Point targetPoint = new Point();

    private Entity[] myEnemies = new Entity[12];
    private float beamLength = 9f;
    /// <summary>
    /// start is the muzzle position and beamVector the full beam scaled by
    /// laserPickData.beamLength. OnEquip gives both their first values and OnDraw refreshes them
    /// every frame.
    /// </summary>
    private Vector2 start = Vector2.zero;
    private Vector2 end = Vector2.zero;
    private Vector2 beamVector = Vector2.zero;
    /// <summary>
    /// visualEnd is where the drawn beam and light end. castPosition sits one unit behind the
    /// muzzle along the aim, so the main raycast begins behind start.
    /// </summary>
    private Vector2 visualEnd = Vector2.zero;
    private Vector2 castPosition = Vector2.zero;
    private bool drawTargetBeam = true;
    /// <summary>
    /// Results of the OnDraw raycasts. hit means a diggable tile was struck in the active layer,
    /// tile holds its coordinates and distance holds the cast length. ControlLaser reads hit and
    /// tile on the next update.
    /// </summary>
    private bool hit;
    private Point tile;
    private float distance;
    /// <summary>
    /// Damage owed but not yet dealt, in fractional points. Each frame adds to it and only the
    /// whole part is dealt, so slow dig rates still make progress. radiusRemainder does the same
    /// for neighbour tiles, scaled by patternModifier.
    /// </summary>
    private double damageRemainder = 0;
    private double radiusRemainder = 0;

    /// <summary>
    /// Set by OnEquip from data. Every later method reads it, so they all assume OnEquip has run.
    /// </summary>
    protected ToolPickData laserPickData;

    /// <summary>
    /// Time of the last accumulation step. It is reset whenever no target is being dug, so idle
    /// time is not later turned into damage.
    /// </summary>
    private double lastDigTime = 0;

    /// <summary>
    /// Divisor in the damage rate. GetDigSpeed replaces it whenever the target tile changes, so the
    /// 5 only holds until the first hit.
    /// </summary>
    protected float digSpeed = 5; //the higher the slower
    /// <summary>
    /// Last tile damaged. When targetPoint differs from it, both remainders are zeroed so damage
    /// built up on one tile does not spill onto the next.
    /// </summary>
    private Point lastTilePoint = new Point(0, 0);



    private ParticleEmitterData tilehitParticleData;
    /// <summary>
    /// Lookup from a terrain type's byte value to its TileData, built on first use by
    /// GetTerrainDebris.
    /// </summary>
    private TileData[] terrainHash;
    private TileData tiledata;
    /// <summary>
    /// Passed to SetRecoil in OnEquip together with 0.05.
    /// </summary>
    private float recoilRate = 0.25f;
    /// <summary>
    /// Spaces out the locked-section banner. OnEquip forces it done so the first blocked attempt
    /// shows the banner at once.
    /// </summary>
    private Timer messageTimer = new Timer(10);

    public ToolPick()
        : base()
    {
    }

    /// <summary>
    /// Prepares the tool for use. It sets the renderer's offset, muzzle, pivot, sprite and recoil
    /// from data and loads the muzzle particle data. It casts data to ToolPickData, and the
    /// explicit cast throws if data is another kind. It then creates the lasers through the world's
    /// laser manager.
    /// </summary>
    public override void OnEquip()
    {
        toolRenderer.offset = new Vector2(data.toolOffset.x, data.toolOffset.y);
        toolRenderer.muzzle = new Vector2(data.toolMuzzle.x, data.toolMuzzle.y);
        toolRenderer.pivot = new Vector2(data.toolPivot.x, data.toolPivot.y);
        toolRenderer.setToolPart(ToolPart.Frame, "Weapons/" + data.sprite);
        toolRenderer.SetRecoil(0.05f, recoilRate);
        particleData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("9e4e3d44-16d9-45b7-a293-9c00b389bb6f");

        laserPickData = (ToolPickData)data;

        // Get the laser FX data
        fgLaserOff = owner.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("d5bba406-9d45-4ed3-b53c-5e45dc4e6b11"));
        // The two idle beams always exist; the firing beams are created only when data.laserFX
        // names an entry.
        bgLaserOff = owner.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("bfad22bc-7a05-4f51-9c05-7018ba9afdfa"));
        if (data.laserFX != String.Empty)
        {
            LaserData fgLaserData = EGame.i.getDatabase().getTangible<LaserData>(data.laserFX);
            fgLaserOn = owner.EOSWorld.laserManager.AddLaser(fgLaserData);
            // The background firing beam uses the entry named laserFX plus "-BG". When the
            // database returns null for that name, the foreground data is reused, so bgLaserOn is
            // still created.
            LaserData bgLaserData = EGame.i.getDatabase().getTangible<LaserData>(data.laserFX + "-BG");
            if (bgLaserData == null)
                bgLaserOn = owner.EOSWorld.laserManager.AddLaser(fgLaserData);
            else
                bgLaserOn = owner.EOSWorld.laserManager.AddLaser(bgLaserData);
        }

        // Initial beam geometry, so values exist before the first OnDraw, which recomputes all
        // three.
        start = owner.GetMuzzlePosition();
        beamVector = owner.GetMuzzleForward() * laserPickData.beamLength;
        castPosition = start - owner.GetMuzzleForward();
        messageTimer.forceDone();
    }
    
    /// <summary>
    /// Reads the layer flag in the same order OnReload writes it: a boolean, then padding to a byte
    /// boundary. Both sides must stay in step or any later reads from the message land on the wrong
    /// bits.
    /// </summary>
    public override void OnReceiveMessage(NetIncomingMessage msg)
    {
        foregroundMode = msg.ReadBoolean();
        msg.ReadPadBits();
    }

    /// <summary>
    /// Toggles the dig layer, but only when a world exists and this tool belongs to the local
    /// player. When running as a client, the new value is written with padding and sent so the
    /// other side can apply it in OnReceiveMessage. The toggle sound plays in every case that gets
    /// past the checks.
    /// </summary>
    public override void OnReload()
    {
        if (owner.EOSWorld == null)
            return;

        if (EGame.i.getLocalPlayer() != owner)
            return;
        foregroundMode = !foregroundMode;

        if (gc.net.IsClient)
        {
            NetOutgoingMessage msg = gc.net.CreateMessage(0);
            msg.Write(foregroundMode);
            msg.WritePadBits();
            SendMessage(msg);
        }

        gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("8c788531-a37c-49ff-8803-aedad36f24dd"), owner.pos);
    }

    /// <summary>
    /// Per-frame digging logic. It exits when there is no world or the world forbids tile removal.
    /// ControlLaser runs for every owner, so a remote player's muzzle effect and target stay
    /// current, but lighting, sound, damage and XP run only for the local player.
    /// </summary>
    public override void OnUpdate()
    {
        if (owner.EOSWorld == null)
            return;

        if (!owner.EOSWorld.allowTileRemove)
            return;

        ControlLaser();
        if (EGame.i.getLocalPlayer() != owner)
        {
            return;
        }

        #region Lighting Control
        // The light is created only once OnDraw has set visualEnd; until then it stays null and
        // this block retries each frame.
        if (LightBeam == null)
        {
            if (owner.EOSWorld != null && visualEnd != Vector2.zero)
                LightBeam = owner.EOSWorld.nLighting.CreateBeamLight(start, visualEnd, 1.5f, 1f);
        }
        else
        {
            LightBeam.Position = owner.GetMuzzlePosition();
            LightBeam.end = visualEnd;
        }
        #endregion


        #region Sound Control

        // Looping drone while firing, started once per press and stopped on release.
        if (owner.LeftTriggerDown)
        {
            if (deepSound == null)
            {
                _soundData = EGame.i.getDatabase().getTangible<SoundData>(laserPickData.deepSound);
                deepSound = gc.system.sound.Play(_soundData, owner.pos);

                deepSound.loop = true;
            }
        }
        else
        {
            if (deepSound != null)
            {
                deepSound.Stop();
                deepSound = null;
            }

            // wasLeftDown still holds last frame's value here, so this is true only on the frame
            // the trigger was released.
            if (wasLeftDown)
            {
                _soundData = EGame.i.getDatabase().getTangible<SoundData>(laserPickData.endSound);
                endSound = gc.system.sound.Play(_soundData, owner.pos);

                endSound.loop = false;
            }
        }

        wasLeftDown = owner.LeftTriggerDown;
        #endregion

        // At (-1, -1) the beam hit nothing diggable, so the else branch runs and no damage is
        // banked.
        if (owner.LeftTriggerDown && targetPoint.x != -1 && targetPoint.y != -1)
        {

            // Switching tiles drops any partial damage built up on the previous one.
            if (targetPoint.x != lastTilePoint.x || targetPoint.y != lastTilePoint.y)
            {
                lastTilePoint = targetPoint;
                damageRemainder = 0;
                radiusRemainder = 0;
            }

            #region sound control

            // Both loops start on the first digging frame and are moved to the target each frame
            // further down.
            if (crushSound == null)
            {

                Vector2 target = new Vector2(targetPoint.x, targetPoint.y);
                _soundData = EGame.i.getDatabase().getTangible<SoundData>(laserPickData.crushSound);
                crushSound = gc.system.sound.Play(_soundData, target);

                crushSound.loop = true;

                _soundData = EGame.i.getDatabase().getTangible<SoundData>(laserPickData.steamSound);
                steamSound = gc.system.sound.Play(_soundData, target);

                steamSound.loop = true;

            }

            #endregion

            // Non-players dig at the base rate of 1.
            float modifier = 1;
            if (owner.entityTypeID == EntityType.Player)
            {
                // DigRateModifier is a percentage, so 150 gives a modifier of 1.5 and digging goes
                // 50% faster.
                modifier = owner.Stats.attributes[PlayerAttribute.DigRateModifier] / 100f;
            }

            // The rate is 100 × modifier / digSpeed per unit of gc.system.Time. Example: digSpeed
            // 5, modifier 1.5 and 0.05 elapsed add 100 × 1.5 / 5 × 0.05 = 1.5. With nothing
            // carried over, 1 point is dealt below and 0.5 is carried.
            damageRemainder += 100 * modifier / digSpeed * (gc.system.Time - lastDigTime);
            // Same rate scaled by patternModifier. A patternModifier of 0 keeps radiusRemainder at
            // 0, so neighbours are never damaged.
            radiusRemainder += 100 * modifier * laserPickData.patternModifier / digSpeed * (gc.system.Time - lastDigTime);
            lastDigTime = gc.system.Time;

            int xp = 0;
            int totalXP = 0;

            // The test is strictly greater than 1, so a remainder of exactly 1.0 waits for the
            // next frame. XP is looked up before the damage is dealt, so it reflects the tile as
            // it was when hit.
            if (damageRemainder > 1)
            {
                // Collect the xp gain for this tile type
                xp = GetScienceXP(foregroundMode, targetPoint.x, targetPoint.y);

                // A locked tile takes no damage and keeps its remainder. The local player gets a
                // banner instead, at most once per messageTimer period.
                if (!owner.EOSWorld.IsPredefinedEventLocked(targetPoint.x, targetPoint.y))
                {
                    // XP and the Steam stat are counted only when DoDamageTile returns true. The
                    // whole points are floored and passed as an int.
                    if (owner.EOSWorld.DoDamageTile(foregroundMode, TileDamageType.Heat, true, (int)System.Math.Floor(damageRemainder), targetPoint.x, targetPoint.y, true, true))
                    {
                        SteamAPI.CSteamAchievements_ProgressStat("cTearingOpinion");
                        totalXP += xp;
                    }
                    // Keeps only the fraction, so 1.5 becomes 0.5.
                    damageRemainder -= Math.Floor(damageRemainder);
                }
                else if (owner == EGame.i.getLocalPlayer() && messageTimer.expired())
                {
                    messageTimer.reset();
                    BannerTextUIAPI.AddCenterBannerText("LOCKED", "This section is locked due to Artifact");
                }

            }
            // Neighbour damage depends on the centre tile: it must be diggable in the active layer
            // and hold no placeable block.
            if (radiusRemainder > 1)
            {
                if (owner.EOSWorld.CanDig(foregroundMode, targetPoint.x, targetPoint.y))
                {
                    if (!owner.EOSWorld.HasPlaceableBlock(targetPoint.x, targetPoint.y))
                    {
                        // beamPattern 1 hits the four edge neighbours and 2 hits all eight. Any
                        // other value hits none but still consumes the remainder.
                        switch (laserPickData.beamPattern)
                        {
                            case 1: // cross
                                // Offsets run from -1 to 1 on both axes. The loop variables are
                                // applied swapped (y to x, x to y), which changes nothing because
                                // both patterns are symmetric.
                                for (int y = -1; y < 2; ++y)
                                    for (int x = -1; x < 2; ++x)
                                    {
                                        // Skips the centre, which the step above already damaged.
                                        if (x == 0 && y == 0)
                                            continue;
                                        // Skips diagonals, leaving (±1, 0) and (0, ±1).
                                        if (x != 0 && y != 0)
                                            continue;
                                        // Locked neighbours are skipped without the banner.
                                        if (!owner.EOSWorld.IsPredefinedEventLocked(targetPoint.x + y, targetPoint.y + x))
                                        {
                                            xp = GetScienceXP(foregroundMode, targetPoint.x + y, targetPoint.y + x);

                                            // The last argument is false here, while the centre
                                            // tile's call passes true.
                                            if (owner.EOSWorld.DoDamageTile(foregroundMode, TileDamageType.Heat, true, (int)System.Math.Floor(radiusRemainder), targetPoint.x + y, targetPoint.y + x, true, false))
                                            {
                                                SteamAPI.CSteamAchievements_ProgressStat("cTearingOpinion");
                                                totalXP += xp;
                                            }
                                        }
                                    }
                                break;

                            case 2: // square
                                // Square pattern: all eight surrounding tiles, each checked for a
                                // lock and scored like the cross.
                                for (int y = -1; y < 2; ++y)
                                    for (int x = -1; x < 2; ++x)
                                    {
                                        if (x == 0 && y == 0)
                                            continue;

                                        if (!owner.EOSWorld.IsPredefinedEventLocked(targetPoint.x + y, targetPoint.y + x))
                                        {
                                            xp = GetScienceXP(foregroundMode, targetPoint.x + y, targetPoint.y + x);

                                            if (owner.EOSWorld.DoDamageTile(foregroundMode, TileDamageType.Heat, true, (int)System.Math.Floor(radiusRemainder), targetPoint.x + y, targetPoint.y + x, true, false))
                                            {
                                                SteamAPI.CSteamAchievements_ProgressStat("cTearingOpinion");
                                                totalXP += xp;
                                            }
                                        }
                                    }
                                break;
                        }
                        // Consumed only when the centre passed both checks; otherwise it keeps
                        // growing until it does.
                        radiusRemainder -= Math.Floor(radiusRemainder);
                    }
                }
            }

            // XP from the centre and the neighbours goes to the player's stats in one call per
            // frame.
            if (totalXP > 0 && owner.entityTypeID == EntityType.Player)
            {
                owner.Stats.AddScienceXP(totalXP);
            }

            DigEmitter(new Vector2(targetPoint.x, targetPoint.y));
            // Debris reads the target's terrain in the active layer after the damage, so it
            // reflects the tile as it is now.
            TerrainType type = TerrainType.Empty;
            if (foregroundMode)
                type = owner.EOSWorld.GetForeground(targetPoint.x, targetPoint.y);
            else
                type = owner.EOSWorld.GetBackground(targetPoint.x, targetPoint.y);
            // If the tile can still take heat damage and a TileData exists for its type, one
            // particle of that tile's debris spawns at the target.
            if (owner.EOSWorld.CanDamageTile(foregroundMode, TileDamageType.Heat, targetPoint.x, targetPoint.y))
            {
                string debrisString = GetTerrainDebris(type);
                // GetTerrainDebris returns null for types with no TileData, and then nothing
                // spawns.
                if (debrisString != null)
                {
                    tiledata = EGame.i.getDatabase().getTangible<TileData>(debrisString);
                    tilehitParticleData = EGame.i.getDatabase().getTangible<ParticleEmitterData>("40aa53d8-0d24-4f2c-919a-ebdbe8ce26ca");
                    owner.currentWorld.overParticleManager.SpawnParticles(1, 1, tiledata.tileParticle, new Vector2(targetPoint.x, targetPoint.y), new Vector2(2, 2), tilehitParticleData);
                }
            }
        }
        else
        {
            // Covers both a released trigger and a held trigger with no target. The crush and
            // steam loops stop, and damageRemainder and lastDigTime reset so time spent not
            // digging is not counted on the next target.
            if (crushSound != null)
            {
                crushSound.Stop();
                crushSound = null;
                steamSound.Stop();
                steamSound = null;
            }
            damageRemainder = 0;
            lastDigTime = gc.system.Time;
        }

        // Keeps the crush and steam sounds at the target tile, and the drone at the owner, as both
        // move.
        if (crushSound != null)
        {
            Vector2 soundPosition = new Vector2(targetPoint.x, targetPoint.y);
            crushSound.Position = soundPosition;
            steamSound.Position = soundPosition;
        }
        if (deepSound != null)
            deepSound.Position = owner.pos;

        // Clearing targetPoint to (0, 0) makes ControlLaser see a new tile on the next press, so
        // digSpeed is looked up again.
        if (!owner.LeftTriggerDown)
        {
            targetPoint.x = 0;
            targetPoint.y = 0;

            if (crushSound != null)
            {
                crushSound.Stop();
                crushSound = null;
                steamSound.Stop();
                steamSound = null;

                deepSound.Stop();
                deepSound = null;
            }
        }

        // Draws a 10-unit blue ray along the aim in Unity's editor views; it does not affect play.
        UnityEngine.Debug.DrawRay(owner.GetMuzzlePosition(), owner.GetMuzzleForward() * 10, Color.blue);
    }

    private void DigEmitter(Vector2 point)
    {
    }

    /// <summary>
    /// Dropping the reference makes ControlLaser create a fresh muzzle emitter on the next press.
    /// </summary>
    public override void OnMouseUp()
    {
        if (!owner.LeftTriggerDown)
        {
            MuzzleEmitter = null;
        }
    }

    /// <summary>
    /// Recomputes beam geometry and target every frame in two stages. First, a short cast runs from
    /// one unit ahead of the weapon pivot to the muzzle; a hit there means the muzzle is blocked,
    /// so the beam gets length 0. Otherwise, a cast from castPosition along beamVector finds the
    /// first tile. The hit tile is left in tile for ControlLaser.
    /// </summary>
    public override void OnDraw()
    {
        if (owner.EOSWorld == null)
            return;

        if (!owner.EOSWorld.allowTileRemove)
            return;

        start = owner.GetMuzzlePosition();

        Vector2 muzzle = owner.GetWeaponPivot();
        Vector2 forward = owner.GetMuzzleForward();
        beamVector = forward * laserPickData.beamLength;
        castPosition = start - forward;
        hit = false;

        float length = laserPickData.beamLength;

        // In foreground mode the beam stops on tiles IsLaserPickBlocked accepts, and in background
        // mode on tiles CanDig accepts.
        if (foregroundMode)
        {
            if (owner.EOSWorld.collisionMap.raycastTest((muzzle + forward).x, (muzzle + forward).y, (start - (muzzle + forward)).x, (start - (muzzle + forward)).y, foregroundMode, owner.EOSWorld.IsLaserPickBlocked, out distance, out tile))
            {
                length = 0;
                hit = true;
            }
        }
        else
        {
            if (owner.EOSWorld.collisionMap.raycastTest((muzzle + forward).x, (muzzle + forward).y, (start - (muzzle + forward)).x, (start - (muzzle + forward)).y, foregroundMode, owner.EOSWorld.CanDig, out distance, out tile))
            {
                length = 0;
                hit = true;
            }
        }

        // Without a hit, length stays at laserPickData.beamLength.
        if (!hit)
        {
            //check foreground (always foreground)
            if (foregroundMode)
            {
                if (owner.EOSWorld.collisionMap.raycastTest(castPosition.x, castPosition.y, beamVector.x, beamVector.y, true, owner.EOSWorld.IsLaserPickBlocked, out distance, out tile))
                {
                    length = distance;
                    hit = true;
                }
            }
            //check background
            else
            {
                // Background mode casts both layers, because a foreground tile in front can stop
                // the beam.
                float fgLength = 0;
                float bgLength = 0;
                bool hitfg = false;
                bool hitbg = false;

                hitfg = owner.EOSWorld.collisionMap.raycastTest(castPosition.x, castPosition.y, beamVector.x, beamVector.y, true, owner.EOSWorld.IsLaserPickBlocked, out fgLength, out tile);

                hitbg = owner.EOSWorld.collisionMap.raycastTest(castPosition.x, castPosition.y, beamVector.x, beamVector.y, false, owner.EOSWorld.CanDig, out bgLength, out tile);

                // The background tile wins only if it was hit at a non-zero distance nearer than
                // the foreground hit. Example: foreground 6 and background 3 give length 3 and a
                // target. Foreground 2 and background 5 give length 2 with hit false, so the beam
                // stops at the wall but nothing is dug.
                if (hitbg && fgLength > bgLength && bgLength != 0)
                {
                    length = bgLength;
                    hit = true;
                }
                else if (hitfg)
                {
                    // hit stays false here, and tile holds whatever the background cast wrote.
                    length = fgLength;
                }
            }
        }

        Vector2 endVec = start + (owner.GetMuzzleForward() * length);
        // Example: with length 6, endVec lies 6 units from start and visualEnd 5. For lengths of 1
        // or less, including the blocked case of 0, visualEnd equals endVec.
        visualEnd = endVec;
        if (length > 1)   // Subtract one because the tile point gets hit one too early
            visualEnd = visualEnd - owner.GetMuzzleForward();

        // Exactly one of the four visibility conditions is true for any mode and trigger state.
        // All four beams still get the same positions and hit flag, so switching between them
        // shows no jump.
        if (fgLaserOn != null)
        {
            fgLaserOn.SetVisible(foregroundMode && owner.LeftTriggerDown);
            fgLaserOn.SetPosition(start.x, start.y, visualEnd.x, visualEnd.y);
            fgLaserOn.SetEndHit(hit);
        }

        if (fgLaserOff != null)
        {
            fgLaserOff.SetVisible(foregroundMode && !owner.LeftTriggerDown);
            fgLaserOff.SetPosition(start.x, start.y, visualEnd.x, visualEnd.y);
            fgLaserOff.SetEndHit(hit);
        }

        if (bgLaserOn != null)
        {
            bgLaserOn.SetVisible(!foregroundMode && owner.LeftTriggerDown);
            bgLaserOn.SetPosition(start.x, start.y, visualEnd.x, visualEnd.y);
            bgLaserOn.SetEndHit(hit);
        }

        if (bgLaserOff != null)
        {
            bgLaserOff.SetVisible(!foregroundMode && !owner.LeftTriggerDown);
            bgLaserOff.SetPosition(start.x, start.y, visualEnd.x, visualEnd.y);
            bgLaserOff.SetEndHit(hit);
        }
    }

    /// <summary>
    /// Releases what OnEquip and firing created: the four lasers, the muzzle emitter (disabled
    /// first), the renderer parts, the light and the three looping sounds. endSound is not stopped
    /// here; OnExit stops it.
    /// </summary>
    public override void OnUnequip()
    {
        if (fgLaserOn != null)
            Laser.Remove(fgLaserOn);
        if (bgLaserOn != null)
            Laser.Remove(bgLaserOn);
        if (fgLaserOff != null)
            Laser.Remove(fgLaserOff);
        if (bgLaserOff != null)
            Laser.Remove(bgLaserOff);

        if (MuzzleEmitter != null)
        {
            MuzzleEmitter.Enabled = false;
            MuzzleEmitter = null;
        }
        toolRenderer.clear();
        if (LightBeam != null)
            LightBeam.Remove();
        // Cleared whether or not it existed, so OnUpdate rebuilds the light after a re-equip.
        LightBeam = null;

        #region Sounds

        if (crushSound != null)
        {
            crushSound.Stop();
            crushSound = null;
        }

        if (deepSound != null)
        {
            deepSound.Stop();
            deepSound = null;
        }

        if (steamSound != null)
        {
            steamSound.Stop();
            steamSound = null;
        }

        #endregion
    }

    /// <summary>
    /// Runs each update before the local-player check and reads hit and tile as OnDraw left them.
    /// While the trigger is held, it keeps a muzzle emitter in front of the gun, restarts the
    /// recoil timer and turns the hit into targetPoint and digSpeed. When nothing was hit, it sets
    /// targetPoint to (-1, -1).
    /// </summary>
    public void ControlLaser()
    {
        if (owner.EOSWorld == null)
            return;

        if (this.owner.LeftTriggerDown)
        {
            drawTargetBeam = false;

            if (owner.EOSWorld != null)
            {
                // Created once per press; OnMouseUp clears the reference on release.
                if (MuzzleEmitter == null)
                {
                    MuzzleEmitter = owner.EOSWorld.overParticleManager.CreateLocalEmitter(owner.GetMuzzlePosition(), particleData);
                    MuzzleEmitter.Enabled = true;
                }
            }
            else
                MuzzleEmitter = null;

            if (MuzzleEmitter != null)
            {
                var emitterOffset = owner.GetMuzzleForward();
                // The offset is forward shifted by (+0.2, -0.05), so with forward (1, 0) the
                // emitter sits at the muzzle plus (1.2, -0.05).
                emitterOffset.y = owner.GetMuzzleForward().y - .05f;
                emitterOffset.x = owner.GetMuzzleForward().x + .2f;
                MuzzleEmitter.position = owner.GetMuzzlePosition() + emitterOffset;
                MuzzleEmitter.Update(0);
            }

            if (hit)
            {
                // The recoil restarts only after the previous one ends, with a random length from
                // 0.15 to 0.5.
                if (toolRenderer.recoilTimer.expired())
                    toolRenderer.recoilTimer.set(owner.random.Range(.15f, .5f));

                // digSpeed is looked up only when the hit tile differs from the current target,
                // not every frame. After a release, the (0, 0) target forces a lookup on the next
                // press unless the hit tile is itself (0, 0).
                if (targetPoint.x != tile.x || targetPoint.y != tile.y)
                {
                    TerrainType type = TerrainType.Empty;
                    if (foregroundMode)
                        type = owner.EOSWorld.GetForeground(tile.x, tile.y);
                    else
                        type = owner.EOSWorld.GetBackground(tile.x, tile.y);

                    digSpeed = GetDigSpeed(foregroundMode, type);
                    targetPoint = tile;
                }
            }
            else
            {
                targetPoint.x = -1;
                targetPoint.y = -1;
            }
        }
        else
        {
            drawTargetBeam = true;
        }
    }

    /// <summary>
    /// Maps a terrain type in the given layer to its dig speed from laserPickData, the divisor in
    /// OnUpdate's damage rate, so larger values dig slower. Each layer has its own field per type.
    /// Types not listed fall to backStructural in foreground mode as well as background. The method
    /// is virtual, so a subclass can replace the table.
    /// </summary>
    public virtual float GetDigSpeed(bool foregroundMode, TerrainType type)
    {
        if (foregroundMode)
        {
            switch (type)
            {
                case TerrainType.Dirt:
                    return laserPickData.foreDirt;
                case TerrainType.Rock:
                    return laserPickData.foreRock;
                case TerrainType.Mud:
                    return laserPickData.foreMud;
                case TerrainType.Clay:
                    return laserPickData.foreClay;
                case TerrainType.Aluminum:
                    return laserPickData.foreAluminum;
                case TerrainType.Titanium:
                    return laserPickData.foreTitanium;
                case TerrainType.Uranium:
                    return laserPickData.foreUranium;
                case TerrainType.Radium:
                    return laserPickData.foreRadium;
                case TerrainType.Promethium:
                    return laserPickData.forePromethium;
                case TerrainType.Ice:
                    return laserPickData.foreIce;
                case TerrainType.DarkMatter:
                    return laserPickData.foreDarkMatter;
                case TerrainType.Biomass:
                    return laserPickData.foreBiomass;
                case TerrainType.StructureDirt:
                    return laserPickData.foreStructDirt;
                case TerrainType.StructureClay:
                    return laserPickData.foreStructClay;
                case TerrainType.StructureMud:
                    return laserPickData.foreStructMud;
                case TerrainType.StructureRock:
                    return laserPickData.foreStructRock;
                case TerrainType.StructureIce:
                    return laserPickData.foreStructIce;
                case TerrainType.StructureAluminum:
                    return laserPickData.foreStructAluminum;
                case TerrainType.StructureTitanium:
                    return laserPickData.foreStructTitanium;
                case TerrainType.StructureUranium:
                    return laserPickData.foreStructUranium;
                case TerrainType.StructurePromethium:
                    return laserPickData.foreStructPromethium;
                case TerrainType.StructureRadium:
                    return laserPickData.foreStructRadium;
                case TerrainType.StructureDarkMatter:
                    return laserPickData.foreStructDarkMatter;
                case TerrainType.StructureBiomass:
                    return laserPickData.foreStructBiomass;
                case TerrainType.ArtificalAutomation:
                    return laserPickData.forStructArtificalAutomation;
                case TerrainType.ArtificalEgyptian:
                    return laserPickData.foreStructArtificalEgyptian;
                case TerrainType.ArtificalFantic:
                    return laserPickData.foreStructArtificalFantic;
                case TerrainType.ArtificalHeadHunter:
                    return laserPickData.foreStructArtificalHeadHunter;
                case TerrainType.StructureHeadHunterBamboo:
                    return laserPickData.foreStructHeadHunterBamboo;
                case TerrainType.StructureHeadHunterDetail:
                    return laserPickData.foreStructHeadHunterDetail;
                case TerrainType.StructureHeadHunterGlyph:
                    return laserPickData.foreStructHeadHunterGlyph;
                case TerrainType.StructureHeadHunterTech:
                    return laserPickData.foreStructHeadHunterTech;
                case TerrainType.StructureHeadHunterTile:
                    return laserPickData.foreStructHeadHunterTile;
                case TerrainType.StructureHeadHunterWindow:
                    return laserPickData.foreStructHeadHunterWindow;
                case TerrainType.StructurePenguinHeat:
                    return laserPickData.foreStructPenguinHeat;
                case TerrainType.StructurePenguinIceBlock:
                    return laserPickData.foreStructPenguinIceBlock;
                case TerrainType.StructurePenguinOrWhite:
                    return laserPickData.foreStructPenguinOrwhite;
                case TerrainType.StructurePenguinPipeline:
                    return laserPickData.foreStructPenguinPipeline;
                case TerrainType.StructurePenguinTech:
                    return laserPickData.foreStructPenguinTech;
                case TerrainType.StructurePenguinWindow:
                    return laserPickData.foreStructPenguinWindow;
                case TerrainType.StructureCandyCane:
                    return laserPickData.foreStructCandyCane;
                case TerrainType.StructureAutomotopiaCleanWhite:
                    return laserPickData.foreStructAutomotopiaCleanWhite;
                case TerrainType.StructureAutomotopiaCooler:
                    return laserPickData.foreStructAutomotopiaCooler;
                case TerrainType.StructureAutomotopiaCordWall:
                    return laserPickData.foreStructAutomotopiaCordWall;
                case TerrainType.StructureAutomotopiaPowerBeam:
                    return laserPickData.foreStructAutomotopiaPowerBeam;
                case TerrainType.StructureAutomotopiaWindowBeam:
                    return laserPickData.foreStructAutomotopiaWindowBeam;
                case TerrainType.StructureAutomotopiaWindowGrate:
                    return laserPickData.foreStructAutomotopiaWindowGrate;
                case TerrainType.PrimalCrimvine:
                    return laserPickData.forePrimalCrimVine;
                case TerrainType.PrimalPod:
                    return laserPickData.forePrimalPod;
                case TerrainType.PrimalVine:
                    return laserPickData.forePrimalVine;
                case TerrainType.Lab:
                    return laserPickData.foreStructLab;
                case TerrainType.LabWindow:
                    return laserPickData.foreStructLabWindow;
                case TerrainType.LivingWindow:
                    return laserPickData.foreStructLivingWindow;
                case TerrainType.NestCrab:
                    return laserPickData.foreNestCrab;
                case TerrainType.NestJelly:
                    return laserPickData.foreNestJelly;
                case TerrainType.NestRaptor:
                    return laserPickData.foreNestRaptor;
                case TerrainType.NestZombie:
                    return laserPickData.foreNestZombie;
                case TerrainType.TerraformPipe:
                    return laserPickData.foreStructTerraformPipe;
                case TerrainType.TerraformWindow:
                    return laserPickData.foreStructTerraformWindow;
                case TerrainType.TerraformZag:
                    return laserPickData.foreStructTerraformZag;
                case TerrainType.HallowStone:
                    return laserPickData.foreHallowStone;
                case TerrainType.HallowStoneWindow:
                    return laserPickData.foreHallowStoneWindow;
                case TerrainType.HallowWood:
                    return laserPickData.foreHallowWood;
                case TerrainType.HallowWoodPiller:
                    return laserPickData.foreHallowWoodPiller;
                case TerrainType.HallowWoodWindow:
                    return laserPickData.foreHallowWoodWindow;
                case TerrainType.ArkPlatform:
                    return laserPickData.foreStructArkPlatform;
                default:
                    return laserPickData.backStructural;
            }
        }
        else
        {
            switch (type)
            {
                case TerrainType.Dirt:
                    return laserPickData.backDirt;
                case TerrainType.Rock:
                    return laserPickData.backRock;
                case TerrainType.Mud:
                    return laserPickData.backMud;
                case TerrainType.Clay:
                    return laserPickData.backClay;
                case TerrainType.Aluminum:
                    return laserPickData.backAluminum;
                case TerrainType.Titanium:
                    return laserPickData.backTitanium;
                case TerrainType.Uranium:
                    return laserPickData.backUranium;
                case TerrainType.Radium:
                    return laserPickData.backRadium;
                case TerrainType.Promethium:
                    return laserPickData.backPromethium;
                case TerrainType.Ice:
                    return laserPickData.backIce;
                case TerrainType.DarkMatter:
                    return laserPickData.backDarkMatter;
                case TerrainType.Biomass:
                    return laserPickData.backBiomass;
                case TerrainType.StructureDirt:
                    return laserPickData.backStructDirt;
                case TerrainType.StructureClay:
                    return laserPickData.backStructClay;
                case TerrainType.StructureMud:
                    return laserPickData.backStructMud;
                case TerrainType.StructureRock:
                    return laserPickData.backStructRock;
                case TerrainType.StructureIce:
                    return laserPickData.backStructIce;
                case TerrainType.StructureAluminum:
                    return laserPickData.backStructAluminum;
                case TerrainType.StructureTitanium:
                    return laserPickData.backStructTitanium;
                case TerrainType.StructureUranium:
                    return laserPickData.backStructUranium;
                case TerrainType.StructurePromethium:
                    return laserPickData.backStructPromethium;
                case TerrainType.StructureRadium:
                    return laserPickData.backStructRadium;
                case TerrainType.StructureDarkMatter:
                    return laserPickData.backStructDarkMatter;
                case TerrainType.StructureBiomass:
                    return laserPickData.backStructBiomass;
                case TerrainType.ArtificalAutomation:
                    return laserPickData.backStructArtificalAutomation;
                case TerrainType.ArtificalEgyptian:
                    return laserPickData.backStructArtificalEgyptian;
                case TerrainType.ArtificalFantic:
                    return laserPickData.backStructArtificalFantic;
                case TerrainType.ArtificalHeadHunter:
                    return laserPickData.backStructArtificalHeadHunter;
                case TerrainType.StructureHeadHunterBamboo:
                    return laserPickData.backStructHeadHunterBamboo;
                case TerrainType.StructureHeadHunterDetail:
                    return laserPickData.backStructHeadHunterDetail;
                case TerrainType.StructureHeadHunterGlyph:
                    return laserPickData.backStructHeadHunterGlyph;
                case TerrainType.StructureHeadHunterTech:
                    return laserPickData.backStructHeadHunterTech;
                case TerrainType.StructureHeadHunterTile:
                    return laserPickData.backStructHeadHunterTile;
                case TerrainType.StructureHeadHunterWindow:
                    return laserPickData.backStructHeadHunterWindow;
                case TerrainType.StructurePenguinHeat:
                    return laserPickData.backStructPenguinHeat;
                case TerrainType.StructurePenguinIceBlock:
                    return laserPickData.backStructPenguinIceBlock;
                case TerrainType.StructurePenguinOrWhite:
                    return laserPickData.backStructPenguinOrwhite;
                case TerrainType.StructurePenguinPipeline:
                    return laserPickData.backStructPenguinPipeline;
                case TerrainType.StructurePenguinTech:
                    return laserPickData.backStructPenguinTech;
                case TerrainType.StructurePenguinWindow:
                    return laserPickData.backStructPenguinWindow;
                case TerrainType.StructureCandyCane:
                    return laserPickData.backStructCandyCane;
                case TerrainType.StructureAutomotopiaCleanWhite:
                    return laserPickData.backStructAutomotopiaCleanWhite;
                case TerrainType.StructureAutomotopiaCooler:
                    return laserPickData.backStructAutomotopiaCooler;
                case TerrainType.StructureAutomotopiaCordWall:
                    return laserPickData.backStructAutomotopiaCordWall;
                case TerrainType.StructureAutomotopiaPowerBeam:
                    return laserPickData.backStructAutomotopiaPowerBeam;
                case TerrainType.StructureAutomotopiaWindowBeam:
                    return laserPickData.backStructAutomotopiaWindowBeam;
                case TerrainType.StructureAutomotopiaWindowGrate:
                    return laserPickData.backStructAutomotopiaWindowGrate;
                case TerrainType.PrimalCrimvine:
                    return laserPickData.backPrimalCrimVine;
                case TerrainType.PrimalPod:
                    return laserPickData.backPrimalPod;
                case TerrainType.PrimalVine:
                    return laserPickData.backPrimalVine;
                case TerrainType.Lab:
                    return laserPickData.backStructLab;
                case TerrainType.LabWindow:
                    return laserPickData.backStructLabWindow;
                case TerrainType.LivingWindow:
                    return laserPickData.backStructLivingWindow;
                case TerrainType.NestCrab:
                    return laserPickData.backNestCrab;
                case TerrainType.NestJelly:
                    return laserPickData.backNestJelly;
                case TerrainType.NestRaptor:
                    return laserPickData.backNestRaptor;
                case TerrainType.NestZombie:
                    return laserPickData.backNestZombie;
                case TerrainType.TerraformPipe:
                    return laserPickData.backStructTerraformPipe;
                case TerrainType.TerraformWindow:
                    return laserPickData.backStructTerraformWindow;
                case TerrainType.TerraformZag:
                    return laserPickData.backStructTerraformZag;
                case TerrainType.HallowStone:
                    return laserPickData.backHallowStone;
                case TerrainType.HallowStoneWindow:
                    return laserPickData.backHallowStoneWindow;
                case TerrainType.HallowWood:
                    return laserPickData.backHallowWood;
                case TerrainType.HallowWoodPiller:
                    return laserPickData.backHallowWoodPiller;
                case TerrainType.HallowWoodWindow:
                    return laserPickData.backHallowWoodWindow;
                case TerrainType.ArkPlatform:
                    return laserPickData.backStructArkPlatform;
                default:
                    return laserPickData.backStructural;
            }
        }
    }

    /// <summary>
    /// Reads the terrain at the given cell in the chosen layer and returns its science XP constant.
    /// Natural terrains and the listed Structure types score. Any other type returns 0, such as the
    /// Nest, Primal, Hallow, Artifical, CandyCane and Automotopia types or an empty cell.
    /// </summary>
    public virtual int GetScienceXP(bool foregroundMode, int targetX, int targetY)
    {
        TerrainType tileHit;

        // Determine what type of tile was damaged
        if ( foregroundMode )
            tileHit = owner.EOSWorld.GetForeground( targetX, targetY );
        else
            tileHit = owner.EOSWorld.GetBackground( targetX, targetY );

        // Return the XP for that tile type
        switch ( tileHit )
        {
            case TerrainType.Dirt:
                return ScienceXP.SCIENCE_PER_DIRT;
            case TerrainType.Rock:
                return ScienceXP.SCIENCE_PER_ROCK;
            case TerrainType.Mud:
                return ScienceXP.SCIENCE_PER_MUD;
            case TerrainType.Clay:
                return ScienceXP.SCIENCE_PER_CLAY;
            case TerrainType.Ice:
                return ScienceXP.SCIENCE_PER_ICE;
            case TerrainType.Biomass:
                return ScienceXP.SCIENCE_PER_BIOMASS;
            case TerrainType.Aluminum:
                return ScienceXP.SCIENCE_PER_ALUMINUM;
            case TerrainType.Uranium:
                return ScienceXP.SCIENCE_PER_URANIUM;
            case TerrainType.Titanium:
                return ScienceXP.SCIENCE_PER_TITANIUM;
            case TerrainType.Radium:
                return ScienceXP.SCIENCE_PER_RADIUM;
            case TerrainType.DarkMatter:
                return ScienceXP.SCIENCE_PER_DARKMATTER;
            case TerrainType.Promethium:
                return ScienceXP.SCIENCE_PER_PROMETHIUM;
            case TerrainType.StructureDirt:
                return ScienceXP.SCIENCE_PER_STRUCTUREDIRT;
            case TerrainType.StructureRock:
                return ScienceXP.SCIENCE_PER_STRUCTUREROCK;
            case TerrainType.StructureMud:
                return ScienceXP.SCIENCE_PER_STRUCTUREMUD;
            case TerrainType.StructureClay:
                return ScienceXP.SCIENCE_PER_STRUCTURECLAY;
            case TerrainType.StructureIce:
                return ScienceXP.SCIENCE_PER_STRUCTUREICE;
            case TerrainType.StructureBiomass:
                return ScienceXP.SCIENCE_PER_STRUCTUREBIOMASS;
            case TerrainType.StructureAluminum:
                return ScienceXP.SCIENCE_PER_STRUCTUREALUMINUM;
            case TerrainType.StructureUranium:
                return ScienceXP.SCIENCE_PER_STRUCTUREURANIUM;
            case TerrainType.StructureTitanium:
                return ScienceXP.SCIENCE_PER_STRUCTURETITANIUM;
            case TerrainType.StructureRadium:
                return ScienceXP.SCIENCE_PER_STRUCTURERADIUM;
            case TerrainType.StructureDarkMatter:
                return ScienceXP.SCIENCE_PER_STRUCTUREDARKMATTER;
            case TerrainType.StructurePromethium:
                return ScienceXP.SCIENCE_PER_STRUCTUREPROMETHIUM;
            case TerrainType.StructureHeadHunterBamboo:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERBAMBOO;
            case TerrainType.StructureHeadHunterDetail:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERDETAIL;
            case TerrainType.StructureHeadHunterGlyph:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERGLYPH;
            case TerrainType.StructureHeadHunterTech:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERTECH;
            case TerrainType.StructureHeadHunterTile:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERTILE;
            case TerrainType.StructureHeadHunterWindow:
                return ScienceXP.SCIENCE_PER_STRUCTUREHEADHUNTERWINDOW;
            case TerrainType.StructurePenguinHeat:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINHEAT;
            case TerrainType.StructurePenguinIceBlock:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINICEBLOCK;
            case TerrainType.StructurePenguinOrWhite:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINORWHITE;
            case TerrainType.StructurePenguinPipeline:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINPIPELINE;
            case TerrainType.StructurePenguinTech:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINTECH;
            case TerrainType.StructurePenguinWindow:
                return ScienceXP.SCIENCE_PER_STRUCTUREPENGUINWINDOW;
        }

        return 0;
    }

    /// <summary>
    /// Returns the database guid of the TileData whose tileType matches type, or null when none
    /// exists. The table is built once, on the first call, from every TileData in the database and
    /// is indexed by the enum's byte value. When two entries share a type, the later one in the
    /// list wins. Type values must stay below 81, the table size.
    /// </summary>
    public string GetTerrainDebris(TerrainType type)
    {
        if (terrainHash == null)
        {
            terrainHash = new TileData[81];

            List<TileData> list = EGame.i.getDatabase().getTangibles<TileData>();
            foreach (TileData tile in list)
            {
                terrainHash[(byte)tile.tileType] = tile;
            }
        }

        if (terrainHash[(byte)type] == null)
        {
            return null;
        }

        return terrainHash[(byte)type].guid;
    }

    /// <summary>
    /// Stops the lasers and looping sounds as OnUnequip does, and also stops endSound. The
    /// renderer, light and emitter are left as they are.
    /// </summary>
    public override void OnExit()
    {
        if (fgLaserOn != null)
            Laser.Remove(fgLaserOn);
        if (bgLaserOn != null)
            Laser.Remove(bgLaserOn);
        if (fgLaserOff != null)
            Laser.Remove(fgLaserOff);
        if (bgLaserOff != null)
            Laser.Remove(bgLaserOff);
        if (crushSound != null)
        {
            crushSound.Stop();
            crushSound = null;
        }
        if (steamSound != null)
        {
            steamSound.Stop();
            steamSound = null;
        }
        if (deepSound != null)
        {
            deepSound.Stop();
            deepSound = null;
        }
        if (endSound != null)
        {
            endSound.Stop();
            endSound = null;
        }
    }

    /// <summary>
    /// Expose the current dig layer and target tile. GetTargetPoint can return the (-1, -1) and (0,
    /// 0) markers described at targetPoint.
    /// </summary>
    public bool GetForegroundMode() { return foregroundMode; }
    public Point GetTargetPoint() { return targetPoint; }
}
