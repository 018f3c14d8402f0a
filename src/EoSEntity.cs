using UnityEngine;

/// <summary>
/// Something in a world that has a place and a box: pos is the box's horizontal centre and its
/// top (y grows downward), size its width and height, so it covers pos.x ± size.x/2 and pos.y to
/// pos.y + size.y.
/// </summary>
public class EoSEntity : IAggroTarget, IEventMarker
{
	public Vector2 pos;
	public Vector2 size = new Vector2(1f, 1f);
	/// <summary>pos before the last physics step.</summary>
	public Vector2 last;
	/// <summary>2 player, 3 projectile, 5 creature, 12 pawn.</summary>
	public byte entityTypeID;
	public int factionID;
	public string name = "";

	/// <summary>A player used this entity (the Use key with it selected). Does nothing by default.</summary>
	public virtual void Activate(PlayerEntity activator)
	{
	}

	/// <summary>Steers the entity when it uses its navigator; others steer toward it.</summary>
	public Navigator nav;
	public StatusEffectContainer statusEffects;

	public EoSEntity()
	{
		nav = new Navigator(this);
		statusEffects = new StatusEffectContainer(this);
	}

	/// <summary>Puts the status effect of that data GUID on this entity (see StatusEffectContainer.AddEffect).</summary>
	public void ApplyEffect(string effectGUID, Entity applier)
	{
		statusEffects.AddEffect(effectGUID, applier);
	}

	/// <summary>The middle of the box: where creatures aim.</summary>
	public Vector2 GetPosition()
	{
		return Center;
	}

	public virtual bool IsTargetable()
	{
		return true;
	}

	public EoSEntity GetEoSEntity()
	{
		return this;
	}

	public int GetFactionID()
	{
		return factionID;
	}

	/// <summary>-1: not a placeable.</summary>
	public int GetPlaceableUID()
	{
		return -1;
	}

	/// <summary>Damage from an attacker (null: the world); notify: the hit is shown. Does nothing here.</summary>
	public virtual void receiveDamage(DamageType type, int amount, Entity from, DamageInfo info = DamageInfo.None, bool notify = true)
	{
	}

	public virtual void receiveHeal(int amount, Entity from)
	{
	}

	public virtual void drainEnergy(int amount, Entity from)
	{
	}

	public float Left { get { return pos.x - size.x / 2f; } }
	public float Right { get { return pos.x + size.x / 2f; } }
	public float Top { get { return pos.y; } }
	public float Bottom { get { return pos.y + size.y; } }

	/// <summary>The middle of the box.</summary>
	public Vector2 Center
	{
		get { return new Vector2(pos.x, pos.y + size.y / 2f); }
	}

	/// <summary>True when the two boxes share some area.</summary>
	public bool Overlaps(EoSEntity other)
	{
		return other != null && Left < other.Right && other.Left < Right && Top < other.Bottom && other.Top < Bottom;
	}
}
