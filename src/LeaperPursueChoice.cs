/*
 * The pause before a jump toward the target. On entry it stops the leaper and restarts
 * wanderTimer. Once the timer expires and the leaper stands, it picks a jump size from the
 * distance to the target and a direction toward it, then enters LeaperJump. With no target it
 * falls back to LeaperWanderChoice.
 */
using UnityEngine;




public class LeaperPursueChoice : FState<BaseCreature>
{
    public static LeaperPursueChoice i = new LeaperPursueChoice();
    public void doEnter(FSM<BaseCreature> fsm, Leaper entity)
    {
        entity.scriptedEntity.vel = Vector2.zero;
        entity.scriptedEntity.accel = Vector2.zero;
        entity.scriptedEntity.maxVel = new Vector2(0, 20);

        entity.SetAnimation("Leaper");

        entity.wanderTimer.reset();
    }
    public void doExecute(FSM<BaseCreature> fsm, Leaper entity)
    {
        if (entity.MostHated != null)
        {
            if (entity.wanderTimer.expired() && entity.scriptedEntity.standing)
            {
                // rot points from the target to the leaper. rot.x ≤ -0.1 means the target is to
                // the right, giving direction 1; anything else gives -1, including a target almost
                // straight above or below.
                Vector2 rot = (entity.scriptedEntity.pos - entity.MostHated.GetPosition()).normalized;
                // Distances are tested from largest to smallest: 20 or more picks preset 2, 10 or
                // more preset 1, and under 10 preset 0. The final test against 0 always passes, so
                // a jump is always chosen. Example: a distance of 12 picks preset 1.
                if (distanceCheck(20, entity))
                {
                    entity.jumpSelection = 2;
                    entity.directionSelect = (rot.x <= -0.1) ? 1 : -1;
                    fsm.ChangeState(LeaperJump.i);
                }
                else if (distanceCheck(10, entity))
                {
                    entity.jumpSelection = 1;
                    entity.directionSelect = (rot.x <= -0.1) ? 1 : -1;
                    fsm.ChangeState(LeaperJump.i);
                }
                else if (distanceCheck(5, entity))
                {
                    entity.jumpSelection = 0;
                    entity.directionSelect = (rot.x <= -0.1) ? 1 : -1;
                    fsm.ChangeState(LeaperJump.i);
                }
                else if (distanceCheck(0, entity))
                {
                    entity.jumpSelection = 0;
                    entity.directionSelect = (rot.x <= -0.1) ? 1 : -1;
                    fsm.ChangeState(LeaperJump.i);
                }
            }

        }
        else
        {
            fsm.ChangeState(LeaperWanderChoice.i);
        }
    }

    /// <summary>
    /// Returns true when the target is at least _distance away.
    /// </summary>
    public bool distanceCheck(float _distance, Leaper entity)
    {

        if (Vector2.Distance(entity.MostHated.GetPosition(), entity.scriptedEntity.pos) >= _distance)
        {
            return true;
        }
        return false;
    }

}
