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

	/// <summary>A player stood in it and has just left it.</summary>
	public virtual void OnPlayerExit(PlayerEntity player)
	{
	}

	/// <summary>Once its world has loaded all its placeables.</summary>
	public virtual void OnWorldReady()
	{
	}

	/// <summary>Each frame while the local player's view holds it.</summary>
	public virtual void OnVisibleUpdate()
	{
	}

	/// <summary>A player came near after none was (sleepLength: seconds since it went to sleep).</summary>
	public virtual void Wake(float sleepLength)
	{
	}

	/// <summary>The last player near it has gone.</summary>
	public virtual void Sleep()
	{
	}

	/// <summary>In the world's draw pass, with the placeables; OnLastDraw after the entities.</summary>
	public virtual void OnDraw()
	{
	}

	public virtual void OnLastDraw()
	{
	}

	/// <summary>True when EGame's universal placeables list it, across worlds.</summary>
	public virtual bool IsUniversalPlaceable()
	{
		return false;
	}

	public virtual void OnAlert(BaseAlertType alert, int x, int y)
	{
	}

	public virtual void OnPredefinedEventActivate(PredefinedEvent evt)
	{
	}

	public virtual void OnPredefinedEventDeactivate(PredefinedEvent evt)
	{
	}

	/// <summary>A player entered its dungeon world (called before the player is added to it).</summary>
	public virtual void OnDungeonPlayerEnter(PlayerEntity player)
	{
	}

	/// <summary>Damage took its health and it stays, disabled (data property "disableOnDamage").</summary>
	public virtual void OnDamageDisabled()
	{
	}

	/// <summary>Its world lets go of it for good.</summary>
	public virtual void OnDeallocated()
	{
	}

	/// <summary>The text shown when hovering it; the placeable's name by default.</summary>
	public virtual string GetHoverText()
	{
		return placeable != null ? placeable.NameTag : "";
	}
}
