/*
 * The idle pause. It stops the leaper, waits wanderTimeSet seconds (1.8 unless custom data
 * overrides it), then on solid ground picks a random jump preset and direction and enters
 * LeaperJump. It never changes to the pursue state directly; LeaperJump does that after landing if
 * a target exists.
 */
using UnityEngine;


public class LeaperWanderChoice : FState<BaseCreature>
{
    public static LeaperWanderChoice i = new LeaperWanderChoice();
    public void doEnter(FSM<BaseCreature> fsm, Leaper entity)
    {
        entity.scriptedEntity.vel = Vector2.zero;
        entity.scriptedEntity.accel = Vector2.zero;
        entity.scriptedEntity.maxVel = new Vector2(0, 20);

        entity.SetAnimation("Leaper");

        entity.wanderTimer.set(entity.wanderTimeSet);
    }
    public void doExecute(FSM<BaseCreature> fsm, Leaper entity)
    {

        if (entity.wanderTimer.expired() && entity.scriptedEntity.standing)
        {
            // Next(0, 3) yields 0, 1 or 2, so any of the three presets can be picked. The
            // direction is chosen with even odds.
            entity.jumpSelection = BaseCreature.rand.Next(0, 3);
            entity.directionSelect = (BaseCreature.rand.NextDouble() > .5) ? 1 : -1;
            fsm.ChangeState(LeaperJump.i);
        }
    }



}
