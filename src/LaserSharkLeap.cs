/*
 * A two-second dash that fires the laser throughout. On entry it captures the target position and
 * caps velocity at 20 on x and 10 on y. Each tick it sets only the vertical acceleration, so the x
 * acceleration left by the previous state (±30 from Stalk) keeps carrying the shark forward. When
 * the timer expires it hides the beam and flees.
 */
using UnityEngine;



public class LaserSharkLeap : FState<BaseCreature>
{
    public static LaserSharkLeap i = new LaserSharkLeap();

    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("dashRIP");
        _entity.scriptedEntity.useNavigator = false;
        _entity.currentStateTimer.set(2f);
        if (_entity.MostHated != null && _entity.MostHated.IsTargetable())
        {
            _entity.leapCenter = _entity.MostHated.GetPosition();
        }
        // leapVector is taken from leapCenter even when no target was captured, so it may point at
        // an older position.
        _entity.leapVector = _entity.leapCenter - _entity.scriptedEntity.pos;
        _entity.scriptedEntity.maxVel.x = 20;
        _entity.scriptedEntity.maxVel.y = 10;
    }
    public void doExecute(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        if (_entity.currentStateTimer.expired())
        {
            _entity.scriptedEntity.accel.y = 0;
            _entity.StopFire();
            fsm.ChangeState(LaserSharkFlee.i);
            return;
        }
        // The vertical push is +100 while ratio() is above 0.5 and -100 after it, so the direction
        // reverses once, at the timer's midpoint.
        if (_entity.currentStateTimer.ratio() > 0.5f)
        {
            _entity.scriptedEntity.accel.y = 100;
        }
        else
        {
            _entity.scriptedEntity.accel.y = -100;
        }
        // Fire hides the beam itself when the target is missing or out of fireDistance.
        _entity.Fire();
    }


}
