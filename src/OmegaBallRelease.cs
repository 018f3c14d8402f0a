/*
 * A state over BaseCreature whose doEnter raises the orb's maximum velocity to 100 on both axes
 * and then sets its direction; one shared Instance is exposed.
 */
using UnityEngine;

public class OmegaBallRelease : FState<BaseCreature>
{
    public static OmegaBallRelease Instance = new OmegaBallRelease();

    public void doEnter(FSM<BaseCreature> fsm, OmegaOrb entity)
    {
        entity.scriptedEntity.maxVel = UnityEngine.Vector2.one * 100f;
        entity.SetDirection();
    }
}
