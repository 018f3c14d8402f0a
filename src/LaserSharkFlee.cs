/*
 * Makes the shark flee. The state turns off the navigator and runs a 3 s timer, pushing the shark
 * horizontally away from the target at 30 with no vertical acceleration. It ends when the timer
 * expires or the target is more than 2 × returnHomeDistance away (50 with the default). It then
 * goes to Pursue if state is 0 and to Stalk otherwise, and it goes home if the target is lost.
 */
using UnityEngine;


public class LaserSharkFlee : FState<BaseCreature>
{
    public static LaserSharkFlee i = new LaserSharkFlee();


    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("FLEEING");
        _entity.scriptedEntity.useNavigator = false;
        _entity.currentStateTimer.set(3);
    }
    public void doExecute(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        if (_entity.MostHated == null || !_entity.MostHated.IsTargetable())
        {
            fsm.ChangeState(LaserSharkReturnHome.i);
            return;
        }

        Vector2 targetPos = _entity.MostHated.GetPosition();

        // Example: with returnHomeDistance 25, a target 51 units away ends the flee at once.
        if (_entity.currentStateTimer.expired() || Vector2.Distance(targetPos, _entity.scriptedEntity.pos)>_entity.returnHomeDistance*2)
        {
            if (_entity.state == 0)
            {
                fsm.ChangeState(LaserSharkPursue.i);
            }
            else
            {
                fsm.ChangeState(LaserSharkStalk.i);
            }
            return;
        }
        if (targetPos.x > _entity.scriptedEntity.pos.x)
        {
            // A target on the right gives negative x acceleration, away from the target.
            _entity.scriptedEntity.accel.x = -30;
        }
        else
        {
            _entity.scriptedEntity.accel.x = 30;
        }
        _entity.scriptedEntity.accel.y = 0;
    }


}
