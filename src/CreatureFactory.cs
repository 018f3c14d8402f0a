/// <summary>Makes creatures from their data in a world (EGame.getCreatureFactory()).</summary>
public class CreatureFactory
{
	/// <summary>
	/// A creature of that data at x, y (its box's horizontal centre and top), in the world from the
	/// next frame; notify logs the spawn. Null without data or world.
	/// </summary>
	public Creature Create(CreatureData data, EdgeDynamicWorld world, float x, float y, bool notify = true)
	{
		if (data == null || world == null)
			return null;
		Creature creature = world.spawnEntity(EntityType.Creature, x, y, new ScriptedEntitySettings { data = data }) as Creature;
		if (creature != null && notify)
			UnityEngine.Debug.Log("Spawned " + creature.name + " at " + (int)x + ", " + (int)y);
		return creature;
	}
}
