/*
 * Closes in on the target at a height taken from the terrain, then starts a leap. On entry it sets
 * state to 0, caps velocity at 20 on both axes, picks a horizontal direction, finds stalkY and
 * stores the target position as leapCenter. Each tick it accelerates 30 toward the target on x and
 * holds near stalkY. It changes to Leap within leapDistance, to Pursue beyond 4 ×
 * returnHomeDistance, or to ReturnHome if the target is lost.
 */
using UnityEngine;



public class LaserSharkStalk : FState<BaseCreature>
{
    public static LaserSharkStalk i = new LaserSharkStalk();

    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("begining stalk");
        _entity.scriptedEntity.useNavigator = false;
        _entity.currentStateTimer.set(3f);
        // Setting 0 here makes a later Flee go to Pursue.
        _entity.state = 0;

        _entity.scriptedEntity.maxVel.x = 20;
        _entity.scriptedEntity.maxVel.y = 20;


        if (_entity.MostHated != null && _entity.MostHated.GetEoSEntity() != null)
        {
            //find a height to be at, that is on flat ground, after a certain amount of time has passed.
            Vector2 targetPos = _entity.MostHated.GetPosition();
            if (targetPos.x > _entity.scriptedEntity.pos.x)
            {
                _entity.stalkDirection = 1;
            }
            else
            {
                _entity.stalkDirection = -1;
            }
            // Checks the target's tile column from its own row up to nine rows further in +y, and
            // keeps the first row that is not PointType.None. Example: a target at (12.7, 40.3)
            // checks (12,40) to (12,49), and solid ground at row 43 gives stalkY 43. If none is
            // found, stalkY keeps its old value.
            for (int c = 0; c < 10; c++)
            {
                if (_entity.scriptedEntity.EOSWorld.GetForeground((int)targetPos.x, (int)targetPos.y + c) != PointType.None)
                {
                    _entity.stalkY = (int)targetPos.y + c;
                    break;
                }
            }
            _entity.leapCenter = targetPos;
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

        //if we get further than a certain distance away, abort the stalking and pursue
        if (Vector2.Distance(_entity.scriptedEntity.pos, targetPos) > _entity.returnHomeDistance*4)
        {
            // There is no return here, so the motion code below still runs on this tick.
            fsm.ChangeState(LaserSharkPursue.i);
        }

        //motion
        if (targetPos.x > _entity.scriptedEntity.pos.x)
        {
            _entity.scriptedEntity.accel.x = 30;
        }
        else
        {
            _entity.scriptedEntity.accel.x = -30;
        }
        // The tolerance is measured around stalkY - 1, but the acceleration pulls toward stalkY
        // itself. Example: with stalkY 43, pos.y 41.5 gives |0.5| ≤ 1 and vertical motion stops,
        // while pos.y 40 gives accel.y = 15.
        if (Mathf.Abs(_entity.stalkY - 1f - _entity.scriptedEntity.pos.y) > 1)
        {
            _entity.scriptedEntity.accel.y = (_entity.stalkY - _entity.scriptedEntity.pos.y) * 5;
        }
        else
        {
            _entity.scriptedEntity.accel.y = 0;
            _entity.scriptedEntity.vel.y = 0;
        }
        // With the defaults, the leap starts once the target is within 20 units.
        if (Vector2.Distance(targetPos, _entity.scriptedEntity.pos) < _entity.leapDistance)
        {
            fsm.ChangeState(LaserSharkLeap.i);
        }

    }


}
