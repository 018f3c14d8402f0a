using Lidgren.Network;

/// <summary>
/// The behaviour of a kind of placeable, named by its data's placeableScript and found through
/// [FactoryAttribute("Placeables", name)]. The placeable sets placeable and then calls OnInit;
/// every hook does nothing by default.
/// </summary>
public abstract class PlaceableScript
{
	public Placeable placeable;

	/// <summary>Once, right after the placeable is built.</summary>
	public virtual void OnInit()
	{
	}

	public virtual bool CanActivate()
	{
		return true;
	}

	public virtual void OnActivate(PlayerEntity activator)
	{
	}

	public virtual void OnReceiveMessage(NetIncomingMessage msg)
	{
	}

	/// <summary>Each frame, from the world's update.</summary>
	public virtual void OnUpdate()
	{
	}

	public virtual void OnPreSave()
	{
	}

	public virtual void OnPostLoad()
	{
	}

	public virtual bool CanRemove(PlayerEntity remover)
	{
		return true;
	}

	public virtual void OnGUIMessage(string message)
	{
	}

	/// <summary>A player has just placed it (not called for placeables loaded with a world).</summary>
	public virtual void OnPlaced(PlayerEntity placer)
	{
	}

	/// <summary>Taken out of its world.</summary>
	public virtual void OnRemoved()
	{
	}

	/// <summary>The text shown when hovering it; the placeable's name by default.</summary>
	public virtual string GetHoverText()
	{
		return placeable != null ? placeable.NameTag : "";
	}
}
