/*
 * Creature, registered with a factory under "OmegaBunkerPlatform", that acts as a fixed 4 by 1
 * collider ignoring terrain. On init it shifts its position and records it as home. Each update it
 * moves at velocity (0, -10) until pushUpTime expires, then stops. It kills itself once killTime
 * expires.
 */
using UnityEngine;

[Factory("Creatures", "OmegaBunkerPlatform")]
public class OmegaBunkerPlatform : BaseCreature
{
    private Vector2 home;
    private Timer pushUpTime = new Timer(1.0);
    private Timer killTime = new Timer(2.0);

    public override void BaseCreature_OnInit()
    {
        targetEntityTypeID = 0;
        scriptedEntity.collides = Collides.Fixed;
        // The offset is minus half of the 4 by 1 size set below, which centres the collision box
        // on pos.
        scriptedEntity.offset = -new Vector2(2f, 0.5f);
        scriptedEntity.ignoreTerrain = true;
        scriptedEntity.size = new Vector2(4f, 1f);
        scriptedEntity.pos = scriptedEntity.pos + new Vector2(-1f, 1f);
        home = scriptedEntity.pos;
    }

    public override void BaseCreature_Update()
    {
        if (!pushUpTime.expired())
            scriptedEntity.vel = new Vector2(0.0f, -10f);
        else
            scriptedEntity.vel = Vector2.zero;

        // Until killTime expires the update only sets velocity; kill runs on every update after
        // that.
        if (!killTime.expired())
            return;
        scriptedEntity.kill();
    }
}
