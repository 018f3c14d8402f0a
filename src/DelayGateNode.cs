/*
 * Keeps a reference to its PIOSNode, taken from both the created and the loaded callbacks.
 */
using UnityEngine;

[Factory( "PIOSBehaviour", "DelayGate" )]
public class DelayGateNode : PIOSBehaviour
{
    private PIOSNode node;

    public DelayGateNode()
    {
    }

    public override void OnCreated( PIOSNode node )
    {
        this.node = node;
    }
    
    public override void OnLoaded( PIOSNode node )
    {
        this.node = node;
    }
}
