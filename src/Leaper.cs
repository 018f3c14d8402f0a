/*
 * A ground creature that moves only by rocket-pack jumps, driven by states that alternate between
 * a standing pause and a jump. OnInit sets gravity, collision and a random facing, reads
 * wanderTimeSet and leaperSetting from the creature's custom data, and starts LeaperWanderChoice
 * only when not a network client. The choice states write jumpSelection and directionSelect.
 * LeaperJump passes them to UseRocketPack and calls StopRocketJump once the jump's push ends. With
 * leaperSetting 0, each landing can also trigger AoEDamage against nearby players.
 */
using UnityEngine;


[FactoryAttribute("Creatures", "Leaper")]
public class Leaper : BaseCreature
{
    /// <summary>
    /// Holds the active jump, or null when none is in progress; LeaperJump treats null as the
    /// signal that the jump is done.
    /// </summary>
    public JumpSetting jumpSetting;
    public int jumpSelection;

    public float directionSelect;

    /// <summary>
    /// Three presets of rising strength, indexed 0 to 2 by jumpSelection. Their random offsets are
    /// rolled once when the array is built, and UseRocketPack adds a second roll on top. Example:
    /// preset 1 forward power is 12 + (-2..2) + (-2..2) = 8..16, and jump power is 30 + (-5..4) +
    /// (-5..4) = 20..38.
    /// </summary>
    JumpSetting[] jumpSettings = new JumpSetting[]
    {
        new JumpSetting()
        {
            maxVel = new Vector2(10,50),
            forwardPower = 8 + rand.Next(-2,3),
            jumpPower = 20 + rand.Next(-5,5)
        },
        new JumpSetting()
        {
            maxVel = new Vector2(10,50),
            forwardPower = 12 + rand.Next(-2,3),
            jumpPower = 30 + rand.Next(-5,5)
        },
                     new JumpSetting()
                     {
                         maxVel = new Vector2(13, 50),
                         forwardPower = 13 + rand.Next(-2, 3),
                         jumpPower = 35 + rand.Next(-5, 5)
                     }
    };


    /// <summary>
    /// The pause before the next jump; LeaperWanderChoice sets it to wanderTimeSet.
    /// </summary>
    public Timer wanderTimer = new Timer(1.8d);
    public float wanderTimeSet = 1.8f;
    /// <summary>
    /// 0 turns on the landing area attack; any other value turns it off.
    /// </summary>
    public int leaperSetting;
    public Timer jumpBuffer = new Timer(1.5d);
    /// <summary>
    /// Limits the landing area attack to once per 1.5 s.
    /// </summary>
    public Timer aoeBuffer = new Timer(1.5d);


    public override void BaseCreature_OnInit()
    {
        targetFactionID = 1;
        this.scriptedEntity.nearEntityRange = .01f;

        this.scriptedEntity.mask = CollisionType.B;
        this.scriptedEntity.checkAgainst = CollisionType.Both;
        this.scriptedEntity.gravityFactor = 1;

        this.scriptedEntity.maxVel = new Vector2(8, 20);

        SetAnimation("Leaper");

        // Picks a random facing with even odds.
        if (BaseCreature.rand.NextDouble() > .5) { UpdateDirection(1); } else { UpdateDirection(-1); }

        faceMostHated = false; //since we're using direction instead of facing, we don't want to flip around if we snap to a different state

        CustomTangibleLoad();

        if (!gc.net.IsClient)
        {
            FSM.ChangeState(LeaperWanderChoice.i);
        }
        base.BaseCreature_OnInit();
    }
    public void StopRocketJump()
    {
        // After a jump the horizontal cap becomes 13, until a standing state sets it back to 0.
        scriptedEntity.maxVel = new Vector2(13, 20);
        jumpSetting = null;


    }

    public void UpdateDirection(float direction)
    {
        // Only exactly 1 flips the sprite; any other value, 0 included, leaves it unflipped.
        if (direction == 1)
        {
            scriptedEntity.currentAnim.flipX = true;
        }
        else
        {
            scriptedEntity.currentAnim.flipX = false;
        }
    }
    public void UseRocketPack(int jumpTypeIndex, float direction)
    {
        // A jump can only start from the ground, and not while the current jump reports IsBlocked.
        // An early return leaves jumpSetting unchanged.
        if (!scriptedEntity.standing)
        {
            return;
        }

        if (jumpSetting != null && jumpSetting.IsBlocked())
        {
            return;
        }

        // jumpTypeIndex must be 0..2; the choice states only pass values in that range.
        jumpSetting = jumpSettings[jumpTypeIndex].Copy();
        jumpSetting.forwardPower += rand.Next(-2, 3);
        jumpSetting.jumpPower += rand.Next(-5, 5);
        jumpSetting.direction = direction;
        jumpSetting.set(scriptedEntity);
        SetAnimation("LeaperJump");
        PlaySound("Audio/JetBurst", true);
    }

    public override void BaseCreature_OnStandingStateChange(bool newStandingState)
    {
        // A true newStandingState means the leaper has just landed.
        if (leaperSetting == 0 && newStandingState && aoeBuffer.expired())
        {
            AoEDamage();
        }
        if (newStandingState)
        {
            PlaySound("Audio/Thud", true);
        }
    }

    public void AoEDamage()
    {
        aoeBuffer.reset();
        //leap effect
        AnimationEffect aoe = new AnimationEffect(
            scriptedEntity.pos.x,
            scriptedEntity.pos.y,
            "Fx/VacuumChomp",
            128,
            64,
            .05f,
            new int[] { 0, 1, 2, 3, 4, 5, 6, 7 },
            false
            );

        scriptedEntity.EOSWorld.spriteEffects.addEffect(EffectDepth.Foreground, aoe);

        // Holds up to 16 entities found within radius 7 of pos - offset.
        Entity[] foundEntities = new Entity[16];
        scriptedEntity.currentWorld.getEntitiesInRange(scriptedEntity.pos - scriptedEntity.offset, 7, null, ref foundEntities);

        foreach (Entity nearEntity in foundEntities)
        {
            if (nearEntity == null)
            {
                // This return ends the whole method at the first empty slot, so any entries after
                // a null are never checked.
                return;
            }
            if (nearEntity.factionID == 1)
            {
                // The reference point is pos plus half size on both axes. A faction-1 player is
                // hit when it is within 5 units of that point and within 3 of it vertically.
                Vector2 bottom = scriptedEntity.pos;
                bottom.x += scriptedEntity.size.x / 2;
                bottom.y += scriptedEntity.size.y / 2;
                if ((Vector2.Distance(nearEntity.pos, bottom) <= 5) && Mathf.Abs(nearEntity.pos.y-bottom.y) <= 3 && nearEntity.entityTypeID == EntityType.Player)
                {
                    EoSEntity hitTarget = (EoSEntity)nearEntity;
                    // Deals the creature's contact damage plus 5 as physical damage.
                    hitTarget.receiveDamage(DamageType.Physical, CreatureData.contactDamage + 5, scriptedEntity, DamageInfo.None, true);
                }
            }
        }
    }

    public void CustomTangibleLoad()
    {
        // 1.8 and 0 are passed as the defaults when the keys are absent.
        CreatureData.customData.getFloat("wanderTimeSet", out wanderTimeSet, 1.8f);
        CreatureData.customData.getInt("leaperSetting", out leaperSetting, 0);
    }
}
