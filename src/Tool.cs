/// <summary>
/// A tool in a player's hand (ToolPick, ToolSaw come with a later issue). The base does nothing:
/// PlayerControl calls the mouse handlers, PlayerEntity.Reload calls OnReload.
/// </summary>
public class Tool
{
	public PlayerEntity owner;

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
