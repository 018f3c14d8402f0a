/*
 * Carries out one jump. On entry it launches the rocket jump chosen by the choice state and faces
 * directionSelect. Each tick it clears jumpSetting once the jump is no longer pushing, and while
 * the leaper stands it stops all motion and caps horizontal speed at 0. Once the leaper stands
 * with no active jump, the state returns to LeaperPursueChoice if there is a target and to
 * LeaperWanderChoice if not.
 */
using UnityEngine;




public class LeaperJump : FState<BaseCreature>
{
    public static LeaperJump i = new LeaperJump();
    public void doEnter(FSM<BaseCreature> fsm, Leaper entity)
    {
        // If UseRocketPack returns early, jumpSetting keeps its old value, possibly null, so the
        // state can end on its first standing tick.
        entity.UseRocketPack(entity.jumpSelection, entity.directionSelect);
        entity.UpdateDirection(entity.directionSelect);
        entity.jumpBuffer.reset();
        entity.SetAnimation("LeaperJump");
    }
    public void doExecute(FSM<BaseCreature> fsm, Leaper entity)
    {
        if (entity.jumpSetting != null)
        {
            if (!entity.jumpSetting.IsJumping())
            {
                // StopRocketJump sets jumpSetting to null, which is what lets the landing check
                // below end the state.
                entity.StopRocketJump();
            }
        }


        if (entity.scriptedEntity.standing)
        {
            entity.SetAnimation("Leaper");
            entity.UpdateDirection(entity.directionSelect);
            entity.scriptedEntity.vel = Vector2.zero;
            entity.scriptedEntity.accel = Vector2.zero;
            // A zero horizontal cap pins the leaper in place until the next jump raises it.
            entity.scriptedEntity.maxVel = new Vector2(0, 20);
        }


        // Both conditions are needed: standing alone is also true before lift-off, while
        // jumpSetting may still be set.
        if (entity.scriptedEntity.standing && entity.jumpSetting == null)
        {
            if (entity.MostHated != null)
            {
                fsm.ChangeState(LeaperPursueChoice.i);
            }
            else
            {
                fsm.ChangeState(LeaperWanderChoice.i);
            }
        }
    }
}
