using UnityEngine;

/// <summary>
/// Something in a world that has a place and a box: pos is the box's horizontal centre and its
/// top (y grows downward), size its width and height, so it covers pos.x ± size.x/2 and pos.y to
/// pos.y + size.y.
/// </summary>
public class EoSEntity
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
