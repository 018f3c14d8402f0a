/*
 * A flying creature that hunts players with a laser, driven by a state machine whose states share
 * the public fields below. OnInit sets up physics and collision, records the spawn point, takes
 * one laser effect from the world's laser manager, and starts in LaserSharkWander only when not
 * running as a network client. The states then move the shark by writing accel, maxVel and the
 * navigator flag. LaserSharkLeap calls Fire every tick, which draws the beam to the target's
 * centre while it is in range and applies damage on a timer. StopFire hides the beam.
 */
using System.Collections.Generic;
using UnityEngine;


[FactoryAttribute("Creatures", "LaserShark")]

public class LaserShark : BaseCreature
{
    public Vector2 startingPos = Vector2.zero;
    /// <summary>
    /// Throttles the alarm sound in OnCheck to once per second.
    /// </summary>
    public Timer attackSoundTimer = new Timer(1);

    /// <summary>
    /// One timer shared by every state; each state's doEnter sets its own duration (3 s flee, 2 s
    /// leap, 15 s pursue, 3 s stalk, 30 s wander).
    /// </summary>
    public Timer currentStateTimer = new Timer(0);
    /// <summary>
    /// The beam is redrawn on each Fire call, but damage lands only when this 0.25 s timer has
    /// expired.
    /// </summary>
    public Timer fireTimer = new Timer(.25f);

    /// <summary>
    /// Flee ends early once the target is more than twice this far away, and Stalk switches to
    /// Pursue beyond four times this distance.
    /// </summary>
    public float returnHomeDistance = 25; //how far away the shark should chill before fleeing back to its spawn area. The shark will become aggrod if this distance is exeeded
    /// <summary>
    /// Stalk switches to Leap once the target is closer than this.
    /// </summary>
    public float leapDistance = 20;
    /// <summary>
    /// The beam is shown only while the target's centre is within this distance.
    /// </summary>
    public float fireDistance = 10; 

    /// <summary>
    /// The height Stalk steers toward, found by scanning the terrain from the target's tile.
    /// </summary>
    public float stalkY;
    /// <summary>
    /// Either 1 or -1; Pursue accelerates 30 units along this sign on x.
    /// </summary>
    public float stalkDirection = 1;
    /// <summary>
    /// Pursue sets this to 1 and Stalk sets it to 0. Flee reads it to choose its next state, going
    /// to Pursue after a stalk and to Stalk after a pursuit.
    /// </summary>
    public int state=0;

    /// <summary>
    /// The target position captured when Stalk or Leap is entered; Leap keeps the earlier value if
    /// no target is available.
    /// </summary>
    public Vector2 leapCenter = Vector2.zero;
    public Vector2 leapVector = Vector2.zero;


    public Laser laserFX;
    public int damage;


    public override void BaseCreature_OnInit()
    {
        this.scriptedEntity.useNavigator = true;
        targetEntityTypeID = EntityType.Player;
        targetFactionID = 1;

        this.scriptedEntity.mask = CollisionType.B;
        this.scriptedEntity.checkAgainst = CollisionType.Both;
        this.scriptedEntity.ignoreTerrain = true;
        this.scriptedEntity.ignoreGravity = true;

        faceMostHated = false;

        startingPos = scriptedEntity.pos;
        // Only a non-client instance starts the state machine.
        if (!gc.net.IsClient)
        {
            FSM.ChangeState(LaserSharkWander.i);
        }

        scriptedEntity.nav.mass = 10;
        scriptedEntity.nav.maxSpeed = 15;
        scriptedEntity.maxVel = new Vector2(15, 15);
        ((Creature)scriptedEntity).allowAutoCleanup = false;
        // The damage dealt on each expiry of the fire timer.
        damage = ((CreatureData)scriptedEntity.data).attackDamage;

        // One laser per shark, released in BaseCreature_onKill.
        laserFX = scriptedEntity.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("mobLaser1"));

        SetAnimation("Laser Shark");

    }
    public override void BaseCreature_Update()
    {
        // Faces right while moving right; Fire reads this flag to choose which side the beam
        // starts from.
        scriptedEntity.currentAnim.flipX = scriptedEntity.vel.x > 0;
    }
    public override void BaseCreature_onKill()
    {
        if (laserFX != null)
        {
            Laser.Remove(laserFX); //remove our laser renderer when we die
        }
        base.BaseCreature_onKill();
    }
    public override void BaseCreature_OnCheck(Entity other)
    {
        // Any contact plays the alarm at most once per second.
        if (attackSoundTimer.expired())
        {
            PlaySound("Audio/Alarm", true);
            attackSoundTimer.reset();
        }
        // Contact during pursuit makes the shark break off and flee; in other states contact only
        // plays the sound.
        if (FSM.CurrentState == LaserSharkPursue.i)
        {
            FSM.ChangeState(LaserSharkFlee.i);
        }
    }
    public void Fire()
    {
        // Each early exit hides the beam so it is not left drawn at an old position.
        if (MostHated == null || laserFX == null)
        {
            StopFire();
            return;
        }
        EoSEntity hatedAlive = MostHated.GetEoSEntity();
        if (hatedAlive == null)
        {
            StopFire();
            return;
        }
        // The beam aims at the target's pos plus half its size.
        Vector2 endPos = hatedAlive.pos + (hatedAlive.size / 2);
        if (Vector2.Distance(scriptedEntity.pos, endPos) > fireDistance)
        {
            StopFire();
            return;
        }




        // The beam starts from pos plus half size, lowered by 0.05 in y and shifted 1.1 right when
        // flipped or 1.45 left otherwise.
        Vector2 fireStart = scriptedEntity.pos + (scriptedEntity.size / 2);
        fireStart.y -= .05f;
        if (scriptedEntity.currentAnim.flipX)
        {
            fireStart.x += 1.1f;
        }
        else
        {
            fireStart.x-=1.45f;
        }

        laserFX.SetPosition(fireStart.x, fireStart.y,  endPos.x, endPos.y); //snap our unity laser object to the exact space it needs to be in (temporary)
        laserFX.SetVisible(true);

        // Example: called every frame for the whole 2 s leap while in range, this deals roughly
        // eight hits (2 / 0.25).
        if (fireTimer.expired())
        {
            fireTimer.reset();
            hatedAlive.receiveDamage(DamageType.Energy, damage, scriptedEntity, DamageInfo.None, true);
        }

    }
	public void StopFire()
	{
		if (laserFX != null)
			laserFX.SetVisible (false);
	}
}
