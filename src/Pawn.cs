using UnityEngine;

/// <summary>
/// An extra body of a creature (type 12), moved by its creature's script. Damage to it goes to the
/// script (BaseCreature_OnPawnDamaged), which says how much the pawn itself takes.
/// </summary>
public class Pawn : Entity
{
	public BaseCreature owner;
	public string UniqueName;
	/// <summary>Heading in degrees.</summary>
	public float rotation;

	public Pawn(BaseCreature owner, string sprite, string uniqueName)
	{
		this.owner = owner;
		UniqueName = uniqueName;
		entityTypeID = EntityType.Pawn;
		name = sprite;
		size = new Vector2(3f, 3f);
		ignoreGravity = true;
		currentAnim = new Animation(new AnimationSheet(sprite, 0, 0, "center"), 0.1f, null, true);
	}

	public override void _receiveDamage(DamageType type, int amount, Entity from)
	{
		int left = owner.BaseCreature_OnPawnDamaged(this, amount, from);
		if (left > 0)
			base._receiveDamage(type, left, from);
	}
}
