/// <summary>The base of every world: its id, and the spawning of entities by type id.</summary>
public class World
{
	public int worldID;
	public CollisionMap collisionMap;

	public World()
	{
		collisionMap = new CollisionMap(this);
	}

	/// <summary>Builds an entity of that type id (EntityType) at x, y and puts it in the world; null when none is registered.</summary>
	public virtual Entity spawnEntity(byte entityType, float x, float y, object settings)
	{
		return null;
	}
}
