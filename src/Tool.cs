using Lidgren.Network;

/// <summary>
/// A tool in a player's hand (made by Factory "Tools" from its ToolData's behaviour, see
/// Container.getActiveTool). The base does nothing: the player's Container calls OnEquip and
/// OnUnequip as it is taken in and out of hand and OnUpdate each frame, its draw pass OnDraw
/// (where beams find their targets), PlayerControl the mouse handlers, PlayerEntity.Reload OnReload.
/// </summary>
public class Tool
{
	public PlayerEntity owner;
	public ToolData data;
	public ToolRenderer toolRenderer = new ToolRenderer();
	/// <summary>The damage it deals of each DamageType (by its index); components raise it.</summary>
	public int[] DamageByType = new int[System.Enum.GetValues(typeof(DamageType)).Length];

	/// <summary>A client tells the host's copy of the tool (its OnReceiveMessage).</summary>
	public void SendMessage(NetOutgoingMessage msg)
	{
		owner.Network.ToolMessage(msg);
	}

	/// <summary>A message SendMessage sent from the other side.</summary>
	public virtual void OnReceiveMessage(NetIncomingMessage msg)
	{
	}

	/// <summary>Colony requirements (Container.HasMetaStat) to use it; null for none.</summary>
	public virtual string[] GetMetaStats()
	{
		return null;
	}

	public virtual void OnMouseDown()
	{
	}

	public virtual void OnMouseUp()
	{
	}

	public virtual void OnReload()
	{
	}

	public virtual void OnEquip()
	{
	}

	public virtual void OnUnequip()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnDraw()
	{
	}

	public virtual void OnExit()
	{
	}
}
