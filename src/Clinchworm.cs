/*
 * Drives a segmented worm boss made of pawns: a head, MIDDLE_SEGMENTS body parts and a tail, with
 * the scripted entity as the moving head point. On the host, BaseCreature_FixedUpdate steers the
 * head toward the nearest player or lets it wander on a leash around its spawn, digs terrain and
 * may swallow a player. On both host and client, it records the head's path and eases each segment
 * toward a point further back along it. BaseCreature_Update fires timed volleys on the host. Once
 * the tail takes a lethal hit, it destroys the segments one by one before dropping loot.
 */
using UnityEngine;
using System.Collections.Generic;
using Lidgren.Network;

[FactoryAttribute("Creatures", "Clinchworm")]
public class Clinchworm : BaseCreature
{
    /// <summary>
    /// Distance per fixed step; with SEGMENT_RADIUS 3 this gives crumbLength = round(3 / 0.16) = 19
    /// trail points between segments.
    /// </summary>
    public const float MOVE_SPEED = 0.16f;
    public const float SEGMENT_RADIUS = 3.0f;
    /// <summary>
    /// The pawns array holds MIDDLE_SEGMENTS + 2 entries: the head at index 0, body parts in
    /// between and the tail at the last index.
    /// </summary>
    public const int MIDDLE_SEGMENTS = 10;
    public const float WANDER_POWER = 0.08f;
    /// <summary>
    /// Leash radius around spawnPosition, compared squared in FixedUpdate.
    /// </summary>
    public const float MAX_WANDER_DISTANCE = 50.0f;
    public const float MAX_TRACK_FIRE_DISTANCE = 300.0f;
    public const float PAUSE_FOR_TRACK_SHOT = 5.0f;
    public const float TIME_PLAYER_NOMED = 5.0f;

    public const int REGULAR_DAMAGE = 150;
    public const int CIRCLE_DAMAGE = 50;

    int crumbLength = 0;
    /// <summary>
    /// Client copy of whether the host's pauseTimer is running, read from each update message.
    /// </summary>
    bool hostPaused = false;

    LinkedList<Vector2> positions = new LinkedList<Vector2>();

    /// <summary>
    /// Unit heading of the head. A swallowed player is held 2 units along it.
    /// </summary>
    Vector2 direction = Vector2.up;

    Pawn[] pawns = new Pawn[MIDDLE_SEGMENTS + 2];
    /// <summary>
    /// Head trail with the newest point first, kept at pawns.Length * crumbLength points (12 * 19 =
    /// 228).
    /// </summary>
    LinkedList<Vector2> pawnPositions = new LinkedList<Vector2>();
    Vector2 lastRecordedPosition = Vector2.zero;

    Timer ricochetTimer = new Timer(.5);
    Timer screamTimer = new Timer(2.0);
    Timer damageFlash = new Timer(.20f);
    Timer pauseTimer = new Timer(0);

    Timer fireProjectileTimer = new Timer(2.0f);
    Timer fireCircleTimer = new Timer(15.0f);

    Timer nomTime = new Timer(TIME_PLAYER_NOMED);

    SoundData ricochetSound;
    SoundData tailImpactSound;
    SoundData screamSound;
    SoundData aggroSound;
    ProjectileData shotData;
    ProjectileData circleData;

    /// <summary>
    /// Reused buffer for GetNearPlayers, so at most 16 entities are considered.
    /// </summary>
    Entity[] entities = new Entity[16];
    int numCirclesFired = 0;
    PlayerEntity nomedPlayer;
    Entity toNom;

    /// <summary>
    /// Stays at -1 while the worm is alive. During the death sequence it holds the index of the
    /// next segment to destroy.
    /// </summary>
    int pawnToRemove = -1;

    public override void BaseCreature_OnInit()
    {
        DungeonRoom myRoom = GetDungeonRoom();

        // The room records a finished fight with the wormkill flag, so re-entering the room
        // removes the worm at once.
        if (myRoom != null && myRoom.customData.contains("wormkill"))
        {
            Debug.Log("Already killed the worm");
            scriptedEntity.kill();
            return;
        }

        ricochetSound = EGame.i.getDatabase().getTangible<SoundData>("Sound85604f35-71c0-4647-a139-594710601fa3");
        tailImpactSound = EGame.i.getDatabase().getTangible<SoundData>("First_Hits_v02");
        screamSound = EGame.i.getDatabase().getTangible<SoundData>("Aggro_v03");
        aggroSound = EGame.i.getDatabase().getTangible<SoundData>("Eat");
        shotData = EGame.i.getDatabase().getTangible<ProjectileData>("0d7feb98-aac7-4c13-a5d1-c4ee6c350fee");
        circleData = EGame.i.getDatabase().getTangible<ProjectileData>("Circle_Collider");
        crumbLength = Mathf.RoundToInt((SEGMENT_RADIUS / MOVE_SPEED));

        // The tail is created before the loop, 36 units below the spawn (12 * 3).
        pawns[pawns.Length - 1] = PawnManager.CreatePawn("Clinchworm_tail_3", spawnPosition + -Vector2.up * (pawns.Length * 3), "worm");
        scriptedEntity.nearEntityRange = 0;
        scriptedEntity.name = "Clinchworm";
        scriptedEntity.useBossHealthBar = true;
        for (int i = 0; i < pawns.Length; i++)
        {
            // The loop does not create the last index but still sets the tail's faction, rotation
            // and terrain flag. Body part i starts (i + 1) * 3 units below the spawn.
            if (i == 0)
                pawns[i] = PawnManager.CreatePawn("Clinchworm_head_1", spawnPosition, "head");
            else if (i != pawns.Length - 1)
                pawns[i] = PawnManager.CreatePawn("Clinchworm_tail_2", spawnPosition + -Vector2.up * ((i + 1) * 3), "part" + i);
            pawns[i].factionID = 2;
            pawns[i].rotation = 90;
            pawns[i].ignoreTerrain = true;
        }
        Vector2 previousPos = spawnPosition;
        // Fills the trail with 228 points stepping down by MOVE_SPEED from the spawn, so every
        // segment has a target from the first step.
        for (int i = 0; i < crumbLength * pawns.Length; i++)
        {
            previousPos += -Vector2.up * MOVE_SPEED;
            pawnPositions.AddLast(previousPos);
        }
        nomTime.forceDone();
        Placeable p = scriptedEntity.EOSWorld.placeableLayer.getPlaceableByTag("WormDoor");
        // The door tagged WormDoor is powered on and straight back off here. The death sequence
        // powers it on and leaves it that way.
        if (p != null)
        {
            p.SetPowered(true);
            p.SetPowered(false);
        }
    }

    /// <summary>
    /// Handle damage events of the worm... bouncy at head, splitting at tail
    /// </summary>
    /// <param name="pawn"></param>
    /// <param name="amount"></param>
    /// <param name="from"></param>
    public override int BaseCreature_OnPawnDamaged(Pawn pawn, int amount, Entity from)
    {
        // Head and body parts only play a ricochet sound, at most once per 0.5 seconds, and take
        // no damage.
        if (pawn.UniqueName.StartsWith("part") || pawn.UniqueName=="head")
        {
            if(ricochetTimer.expired())
            {
                PlaySound(ricochetSound, true);
                ricochetTimer.reset();
            }
        }
        else
        {
            damageFlash.reset();

            PlaySound(tailImpactSound, true);
            if(screamTimer.expired())
            {
                PlaySound(screamSound, true);
                screamTimer.reset();
            }
           
            //kick a nommed player out of mouth on impact
            if (nomedPlayer != null)
            {
                nomedPlayer.RemoveParentController();
                nomedPlayer.ignorePhysics = false;
                nomedPlayer.ignoreTerrain = false;
                nomedPlayer = null;
            }
            // Only a hit that leaves health above zero is applied. A lethal hit instead starts the
            // segment-removal sequence once, powers the door and sets the room flag; the entity is
            // killed later in BaseCreature_Update.
            if (scriptedEntity.health - amount > 0)
            {
                scriptedEntity.receiveDamage(DamageType.Projectile, amount, from);
            }
            else
            {
  
                if (pawnToRemove == -1)
                {
                    pawnToRemove = pawns.Length - 1;
                    Placeable p = scriptedEntity.EOSWorld.placeableLayer.getPlaceableByTag("WormDoor");
                    if (p != null)
                    {
                        p.SetPowered(true);
                    }
                    DungeonRoom myRoom = GetDungeonRoom();
                    if (myRoom != null)
                    {
                        myRoom.customData.set("wormkill", true);
                    }
                }
            }
        }
        // Returns 0 in every case. Damage reaches the worm only through receiveDamage above.
        return 0;
    }

    List<Entity> GetNearPlayers()
    {
        int count = scriptedEntity.EOSWorld.getEntitiesInRange(scriptedEntity.pos, MAX_TRACK_FIRE_DISTANCE, scriptedEntity, ref entities);
        List<Entity> retVal = new List<Entity>();
        for (int i = 0; i < count; i++)
        {
            if (entities[i] == null)
                break;


            // Only entities of faction 1 count as players here.
            if (entities[i].factionID != 1)
                continue;

            retVal.Add(entities[i]);
        }
        return retVal;
    }

    public override void BaseCreature_OnCreateUpdate(NetOutgoingMessage msg)
    {
        // Writes one bool plus padding, which BaseCreature_OnReceiveUpdate reads back in the same
        // order.
        msg.Write(!pauseTimer.expired());
        msg.WritePadBits();
    }
    public override void BaseCreature_OnReceiveUpdate(NetIncomingMessage msg)
    {
        hostPaused = msg.ReadBoolean();
        msg.ReadPadBits();
    }

    public override void BaseCreature_Update()
    {
        // While the host is paused, nothing below runs on either side, including the death
        // sequence and the attacks.
        if (!gc.net.IsClient)
        {
            if (!pauseTimer.expired())
            {
                return;
            }
        }
        else
        {
            if (hostPaused)
                return;
        }

       if (!gc.net.IsClient)
        {
            // Removes one segment each time damageFlash runs out (0.2 seconds), from the tail at
            // index 11 down to the head, so the 12 segments take about 2.4 seconds. After index 0
            // is gone, loot drops and the entity is killed. No attacks fire while this runs.
            if (pawnToRemove > -1)
            {
                if (damageFlash.expired())
                {
                    damageFlash.reset();
                    if (pawnToRemove >= 0)
                    {
                        BlastIndicator.SetIndicator(4, pawns[pawnToRemove].pos.x, pawns[pawnToRemove].pos.y, scriptedEntity.EOSWorld, 1000);
                        pawns[pawnToRemove].kill();
                    }
                    pawnToRemove--;
                    if (pawnToRemove <= -1)
                    {
                        DropTreasure();
                        scriptedEntity.kill();
                    }
                }
                return;
            }

            if (fireCircleTimer.expired())
            {
                selectedAttackDamage = CIRCLE_DAMAGE;
                List<Entity> nearLocals = GetNearPlayers();
                if (nearLocals.Count != 0)
                {
                    // Each body part (indices 1 to 10) fires one homing shot, with targets
                    // assigned round-robin. With 3 players, parts 1, 4, 7 and 10 aim at the first
                    // player.
                    for (int i = 1; i < pawns.Length - 1; i++)
                    {
                        Pawn p = pawns[i];
                        Vector2 fireDir = new Vector2(Mathf.Cos(p.rotation * Mathf.Deg2Rad), Mathf.Sin(p.rotation * Mathf.Deg2Rad));
                        Entity toFire = nearLocals[(i - 1) % nearLocals.Count];
                        nProjectile proj = FireProjectile(circleData, new ProjectileConfig() { position = p.pos - p.offset, muzzleForward = fireDir, fireSpeed=20.0f, maxLifeTime = 5.0f});
                        proj.customEntity = toFire;
                        proj.onProjectileEvent += OnProjectileEvent;
                    }
                }
                
                // The pause starts even when no player was near, halting movement and attacks for
                // PAUSE_FOR_TRACK_SHOT seconds.
                pauseTimer.set(PAUSE_FOR_TRACK_SHOT);
                fireCircleTimer.reset();
            }

            if (fireProjectileTimer.expired())
            {
                // selectedAttackDamage is switched per volley: CIRCLE_DAMAGE for the homing shots
                // and REGULAR_DAMAGE for this volley.
                selectedAttackDamage = REGULAR_DAMAGE;
                Pawn head = pawns[0];
                Pawn tail = pawns[pawns.Length-1];
                Vector2 headForward = new Vector2(Mathf.Cos(head.rotation * Mathf.Deg2Rad), Mathf.Sin(head.rotation * Mathf.Deg2Rad));
                Vector2 headRightForward = new Vector2(Mathf.Cos((head.rotation+45) * Mathf.Deg2Rad), Mathf.Sin((head.rotation +45)* Mathf.Deg2Rad));
                Vector2 headLeftForward = new Vector2(Mathf.Cos((head.rotation - 45) * Mathf.Deg2Rad), Mathf.Sin((head.rotation - 45) * Mathf.Deg2Rad));
                // Three shots leave the head, one straight ahead and one 45 degrees to each side,
                // and one shot leaves the tail pointing backward.
                Vector2 tailForward = new Vector2(Mathf.Cos((tail.rotation-180) * Mathf.Deg2Rad), Mathf.Sin((tail.rotation-180) * Mathf.Deg2Rad));
                FireProjectile(shotData, new ProjectileConfig() { position = head.pos - head.offset, muzzleForward = headForward, fireSpeed = 20.0f, maxLifeTime = 5.0f });
                FireProjectile(shotData, new ProjectileConfig() { position = head.pos - head.offset, muzzleForward = headRightForward, fireSpeed = 20.0f, maxLifeTime = 5.0f });
                FireProjectile(shotData, new ProjectileConfig() { position = head.pos - head.offset, muzzleForward = headLeftForward, fireSpeed = 20.0f, maxLifeTime = 5.0f });
                FireProjectile(shotData, new ProjectileConfig() { position = tail.pos - tail.offset, muzzleForward = tailForward, fireSpeed = 20.0f, maxLifeTime = 5.0f });
                fireProjectileTimer.reset();
            }
        }
    }

    public override void BaseCreature_onKill()
    {
        if (nomedPlayer != null)
        {
            nomedPlayer.RemoveParentController();
            nomedPlayer.ignorePhysics = false;
            nomedPlayer.ignoreTerrain = false;
        }
    }
    public override void BaseCreature_FixedUpdate()
    {
        // Runs on host and client before the pause check, so a swallowed player stays pinned
        // during pauses. The player is released when nomTime runs out or when they are downed or
        // incapacitated. Otherwise their velocity, physics and terrain collision are switched off
        // and they are placed at the mouth.
        if (nomedPlayer != null)
        {
            if (nomTime.expired() || nomedPlayer.Death.Downed || nomedPlayer.Death.Incapped)
            {
                nomedPlayer.RemoveParentController();
                nomedPlayer.ignorePhysics = false;
                nomedPlayer.ignoreTerrain = false;
                nomedPlayer = null;
                nomTime.forceDone();
            }
            else
            {
                nomedPlayer.vel = Vector2.zero;
                nomedPlayer.ignorePhysics = true;
                nomedPlayer.ignoreTerrain = true;
                nomedPlayer.pos = scriptedEntity.pos + direction*2.0f;
            }

        }

        if (!gc.net.IsClient)
        {
            if (!pauseTimer.expired())
            {
                return;
            }
        }
        else
        {
            if (hostPaused)
                return;
        }

        if (!gc.net.IsClient)
        {
            //lets just check for the closest player

            if (fireCircleTimer.ratio() < .5f && toNom == null && nomedPlayer==null)
            {
                // A target is picked only in the first half of the circle-volley cycle, and only
                // when none is chosen and no one is swallowed. The loop keeps the player closest
                // to the head.
                List<Entity> players = GetNearPlayers();
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i] == null)
                        break;
                    if (toNom!=null)
                    {
                        if (!((players[i].pos - scriptedEntity.pos).sqrMagnitude < (toNom.pos - scriptedEntity.pos).sqrMagnitude))
                        {
                            continue;
                        }
                    }
                    toNom = players[i];
                }
            }
            // Chases only while within MAX_WANDER_DISTANCE of the spawn; otherwise it wanders.
            if (toNom!=null && (scriptedEntity.pos - spawnPosition).sqrMagnitude<MAX_WANDER_DISTANCE*MAX_WANDER_DISTANCE)
            {
                // The raw offset is added without normalizing, so distant targets turn the head
                // harder. For example, heading (0, 1) with a target 10 units to the right gives
                // (0.8, 1), about (0.62, 0.78) after normalizing.
                direction = (direction + (toNom.pos - scriptedEntity.pos)*WANDER_POWER).normalized;
                // The target is dropped once the cycle passes its halfway point or a player has
                // been swallowed.
                if (fireCircleTimer.ratio() >= .5f || nomedPlayer!=null)
                    toNom = null;
                
            }
            else
            {
                //wander
                direction = (direction + rand.Direction() * WANDER_POWER).normalized;
            }

            // Outside the leash the heading flips, turning the worm back toward its spawn area.
            if ((scriptedEntity.pos - spawnPosition).sqrMagnitude > MAX_WANDER_DISTANCE * MAX_WANDER_DISTANCE)
                direction = -direction;

            // Only the host moves the head. Clients still record the trail below from the position
            // they have.
            scriptedEntity.pos += direction * MOVE_SPEED;
        }
        pawnPositions.AddFirst(scriptedEntity.pos - new Vector2(1.5f, 1.5f));
        //nomming
        if (!gc.net.IsClient)
        {
            //destroy the tile under the head, unless its an impervious
            TerrainType tileType = scriptedEntity.EOSWorld.GetForeground(Mathf.RoundToInt(scriptedEntity.pos.x), Mathf.RoundToInt(scriptedEntity.pos.y));
            // Every tile under the head is blasted except air and the UnoArtificalRustTraining
            // type.
            if (tileType != TerrainType.Air && tileType!=TerrainType.UnoArtificalRustTraining)
            {
                scriptedEntity.EOSWorld.DoDamageTile(true, TileDamageType.Blast, rand.Next(0, 1) == 1, 999999, Mathf.RoundToInt(scriptedEntity.pos.x), Mathf.RoundToInt(scriptedEntity.pos.y), true);

            }
        }

        // The swallow check runs only when nobody is held and nomTime.delta() exceeds
        // TIME_PLAYER_NOMED - 1, which is 4.
        if (nomedPlayer == null && nomTime.delta() > TIME_PLAYER_NOMED-1)
        {
            Entity[] nearEntities = new Entity[5];
            scriptedEntity.currentWorld.getEntitiesInRange(scriptedEntity.pos, 3.0f, null, ref nearEntities);
            for (int i = 0; i < nearEntities.Length; i++)
            {
                if (nearEntities[i] == null)
                    break;
                if (nearEntities[i].entityTypeID != EntityType.Player)
                    continue;
                Vector2 path = new Vector2(Mathf.Cos(pawns[0].rotation * Mathf.Deg2Rad), Mathf.Sin(pawns[0].rotation * Mathf.Deg2Rad));
                Vector2 delta = pawns[0].pos - nearEntities[i].pos;
                // A player qualifies if within 3 units of the head pawn (squared distance 9) and
                // nearly square to its facing. An absolute dot below 0.1 means roughly 84 to 96
                // degrees from the heading.
                if (delta.sqrMagnitude > 9)
                    continue;
                float dot = Vector2.Dot(path, delta.normalized);
                if (Mathf.Abs(dot) < .1f)
                {
                    nomedPlayer = nearEntities[i] as PlayerEntity;
                    // Swallowing attaches the player to the worm, turns off their physics,
                    // restarts nomTime and clears the chase target.
                    nomedPlayer.SetParentController(scriptedEntity);
                    nomedPlayer.ignorePhysics = true;
                    PlaySound(aggroSound, true);
                    nomTime.reset();
                    toNom = null;
                    break;
                }
            }
        }
        

        // Keeps the trail at exactly pawns.Length * crumbLength entries.
        if (pawnPositions.Count > pawns.Length * crumbLength)
        {
            pawnPositions.RemoveLast();
        }

        int index = 0;
        for (LinkedListNode<Vector2> node = pawnPositions.First; node != null; node = node.Next)
        {
            // Every crumbLength-th trail point is the target for one segment, which eases toward
            // it.
            if (index % crumbLength == 0)
            {
                // Point index 19 drives pawns[1] and point 209 drives the tail, pawns[11].
                // Velocity is set to the offset only during this step and is then cleared. The
                // segment turns at 4 × fixedDeltaTime and moves at 5 × fixedDeltaTime toward its
                // point.
                Vector2 newDir = node.Value - pawns[index / crumbLength].pos;
                pawns[index / crumbLength].vel = newDir;
                newDir.Normalize();
                pawns[index / crumbLength].rotation = Mathf.LerpAngle(pawns[index / crumbLength].rotation, Mathf.Atan2(newDir.y, newDir.x) * Mathf.Rad2Deg, Time.fixedDeltaTime * 4);
                pawns[index / crumbLength].pos = Vector2.Lerp(pawns[index / crumbLength].pos, node.Value, Time.fixedDeltaTime * 5);
                pawns[index / crumbLength].vel = Vector2.zero;
            }
            index++;
            if (index >= pawns.Length * crumbLength)
            {
                break;
            }
        }
    }

    public bool OnProjectileEvent(nProjectile projectile, ProjectileEvent evt)
    {
        switch (evt)
        {
            case ProjectileEvent.update:
                if (projectile.customEntity != null)
                {
                    // Homing: each update pulls the velocity toward speed 20 aimed at the target.
                    // The blend factor is ten times the time since the previous update, which is
                    // stored in customDouble, and Vector2.Lerp clamps that factor at 1.
                    Vector2 toMove = (projectile.customEntity.pos-projectile.pos).normalized * 20.0f;
                    projectile.vel = Vector2.Lerp(projectile.vel, toMove, (float)(gc.system.Time - projectile.customDouble)*10);
                    projectile.customDouble = gc.system.Time;
                }
                break;
        }
        return true;
    }

    void DropTreasure()
    {
        // Loot drops only in a dungeon world with a non-zero dungeon ID, from the current room's
        // loot table, using getLoot(20). The items are placed at fixed world coordinates.
        EdgeAlternateWorld world = scriptedEntity.EOSWorld as EdgeAlternateWorld;
        if (world != null)
        {
            if (world.dungeonID != 0)
            {
                Dungeon dungeon = EGame.i.getOverworld().dungeonManager.GetDungeon(world.dungeonID);
                if (dungeon != null)
                {
                    //logic for finding the loot drop should be similar to containers, but it will always
                    //have a specific level and not use the title or world level
                    NestedLootTableData loot = EGame.i.getDatabase().getTangible<NestedLootTableData>(dungeon.GetRoomLootTable(world.roomID));
                    if (loot != null)
                    {
                        List<Item> items = loot.getLoot(20);
                        for (int i = 0; i < items.Count; i++)
                        {
                            WorldItem.CreateWorldItem(47, 84, scriptedEntity.currentWorld, items[i]);
                        }
                    }
                }
            }
        }
    }
}
