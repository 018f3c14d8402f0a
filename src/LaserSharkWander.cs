/*
 * The idle state. The shark wanders under navigator steering (radius 16, distance 1, jitter 0.25,
 * power 5) at a top speed of 10. If nothing draws its attention within 30 s it kills itself, and
 * gaining a hate target moves it to Pursue.
 */
using UnityEngine;


public class LaserSharkWander : FState<BaseCreature>
{
    public static LaserSharkWander i = new LaserSharkWander();


    public void doEnter(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        Debug.Log("new wander");
        _entity.scriptedEntity.useNavigator = true;
        fsm.agent.scriptedEntity.nav.SetConfiguration(new SteeringConfiguration()
        {
            wanderRadius = 16,
            wanderDistance = 1,
            wanderJitter = .25f,
            wanderPower = 5
        });
        fsm.agent.scriptedEntity.nav.maxSpeed = 10;
        // The 30 s lifetime restarts each time the shark returns to wandering.
        _entity.currentStateTimer.set(30);
    }
    public void doExecute(FSM<BaseCreature> fsm, LaserShark _entity)
    {
        if (_entity.currentStateTimer.expired())
        {
            Debug.Log("Goodbye cruel world");
            // allowAutoCleanup was turned off in OnInit, so this is how an idle shark is removed.
            _entity.scriptedEntity.kill();
        }
    }
    public void OnHateChange(FSM<BaseCreature> fsm, LaserShark entity, IAggroTarget oldTarget, IAggroTarget newTarget)
    {
        // Only gaining a target triggers the pursuit; losing one is ignored here.
        if (newTarget != null)
        {
            fsm.ChangeState(LaserSharkPursue.i);
        }
    }

}
