/// <summary>Collision layers of an entity's mask and what it checks against.</summary>
public enum CollisionType
{
	None, A, B, Both
}
