/// <summary>
/// The logic of a kind of PIOS node, named by the "behaviour" of the node's data and found through
/// [Factory("PIOSBehaviour", name)]. Every hook does nothing by default.
/// </summary>
public class PIOSBehaviour
{
	/// <summary>A new node was made with this behaviour.</summary>
	public virtual void OnCreated(PIOSNode node)
	{
	}

	/// <summary>The node was restored with its saved powered state (a placeable loaded with its world).</summary>
	public virtual void OnLoaded(PIOSNode node)
	{
	}

	/// <summary>The input of that link name was switched on or off.</summary>
	public virtual void OnInputPowerChanged(PIOSNode node, string linkNickName, bool powered)
	{
	}
}
