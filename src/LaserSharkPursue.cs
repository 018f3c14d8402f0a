/*
 * A fast horizontal run past the target. On entry it sets state to 1, caps velocity at 40 on x and
 * 20 on y, and fixes the direction toward the target once. Each tick it accelerates 30 in that
 * fixed direction and follows the target's height only when far enough away. The run ends in Stalk
 * once the shark is 30 units beyond the target, in Flee after 15 s, or in ReturnHome if the target
 * is lost.
 */
using UnityEngine;



public class LaserSharkPursue : FState<BaseCreature>
{
    public static LaserSharkPursue i = new LaserSharkPursue();

    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("beginning pursuit");
        _entity.scriptedEntity.useNavigator = false;
        _entity.currentStateTimer.set(15f);
        // Setting 1 here makes a later Flee go to Stalk instead of back to Pursue.
        _entity.state = 1;

        _entity.scriptedEntity.maxVel.x = 40;
        _entity.scriptedEntity.maxVel.y = 20;


        // With no target entity, stalkDirection keeps its previous value.
        if (_entity.MostHated != null && _entity.MostHated.GetEoSEntity() != null)
        {
            if (_entity.MostHated.GetPosition().x > _entity.scriptedEntity.pos.x)
            {
                _entity.stalkDirection = 1;
            }
            else
            {
                _entity.stalkDirection = -1;
            }
        }
    }
    public void doExecute(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        if (_entity.MostHated == null || !_entity.MostHated.IsTargetable())
        {
            fsm.ChangeState(LaserSharkReturnHome.i);
            return;
        }

        Vector2 targetPos = _entity.MostHated.GetPosition();

        //motion
        _entity.scriptedEntity.accel.x = 30 * _entity.stalkDirection;
        
        
        // The timeout is checked after acceleration is set, so the last tick still pushes forward
        // before Flee takes over.
        if (_entity.currentStateTimer.expired())
        {
            Debug.Log("lost our target");
            fsm.ChangeState(LaserSharkFlee.i);
            return;
        }

        //setup our next state
        if (_entity.stalkDirection > 0)
        {
            // The direction is not re-aimed during the run. Example: with the target at x=100 and
            // the shark moving right, Stalk begins once pos.x passes 130.
            if (_entity.scriptedEntity.pos.x > targetPos.x + 30)
            {
               fsm.ChangeState(LaserSharkStalk.i);
                return;
            }
        }
        else
        {
            if (_entity.scriptedEntity.pos.x < targetPos.x-30)
            {
                fsm.ChangeState(LaserSharkStalk.i);
                return;
            }
        }

        // Vertical chasing happens only when the shark is over 1.5 off in height and over 7 away.
        // Otherwise vertical motion stops.
        if (Mathf.Abs(targetPos.y - _entity.scriptedEntity.pos.y) > 1.5f && Vector2.Distance(targetPos, _entity.scriptedEntity.pos) > 7)
        {
            // Example: a target 4 units higher gives accel.y = 20.
            _entity.scriptedEntity.accel.y = (targetPos.y - _entity.scriptedEntity.pos.y) * 5;
        }
        else
        {
            _entity.scriptedEntity.accel.y = 0;
            _entity.scriptedEntity.vel.y = 0;
        }


    }


}
