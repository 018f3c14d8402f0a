/*
 * Drops the target, gives movement back to the navigator with the spawn point as its wander
 * target, and changes to Wander once the shark is within 2 units of startingPos.
 */
using UnityEngine;


public class LaserSharkReturnHome : FState<BaseCreature>
{
    public static LaserSharkReturnHome i = new LaserSharkReturnHome();

    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("I'm feeling like it's time to go home");
        // Clearing the target here means Wander's OnHateChange needs a fresh non-null target
        // before it will start a new pursuit.
        _entity.SetMostHated(null);
        _entity.scriptedEntity.useNavigator = true;
        _entity.scriptedEntity.nav.steering.wanderTarget = _entity.startingPos;
    }
    public void doExecute(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        if (Vector2.Distance(_entity.scriptedEntity.pos, _entity.startingPos) < 2)
        {
            fsm.ChangeState(LaserSharkWander.i);
        }
    }

}
