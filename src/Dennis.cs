/*
 * Drives an NPC that can vanish for a while: on the server one special option hides it and sets
 * rideTimer to 30 * 60, and another shows it and forces the timer done. update reveals it again
 * once it is hidden and the timer has expired.
 */
using UnityEngine;
using Jurassic;

using f=CleverLocalize.Lookup;

[Factory( "NPCs", "Dennis" )]
public class Dennis : NPCScript
{
    NPC npc         = null;
    Timer rideTimer = new Timer(0);

    public override void init()
    {
        base.init();
        npc                     = (NPC)scriptedEntity;
        npc.ignoreTerrain       = false;
        npc.gravityFactor       = 1.0f;
    }

    public override void OnAnchored( Placeable placeable )
    {
        // Places the NPC 1.5 from the anchor's middle in y.
        npc.pos = npc.GetAnchor().Middle + new Vector2( 0, -1.5f );
    }

    public override void update()
    {
        if( gc.net.IsClient ) return;

        if( !npc.visible && rideTimer.expired() )
        {
            npc.GoVisible();
        }
    }

    public override void ActivateSpecial( string option, PlayerEntity player )
    {
        if( gc.net.IsClient ) return;

        if( option == f.S.A.get( "19988AE8" ) )
        {
            npc.GoInvisible();
            rideTimer.set( 30 * 60 );
        }
        if( option == f.S.A.get( "BFBFB458" ) )
        {
            npc.GoVisible();
            rideTimer.forceDone();
        }
    }
}
