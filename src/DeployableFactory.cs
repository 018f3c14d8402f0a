/// <summary>Makes deployables (EGame.getDeployableFactory()).</summary>
public class DeployableFactory
{
	/// <summary>The deployable's creature at x, y; null when its data names none.</summary>
	public Creature Create(DeployableData data, EdgeDynamicWorld world, float x, float y)
	{
		CreatureData creature = data == null ? null : EGame.i.getDatabase().getTangible<CreatureData>(data.creature);
		return EGame.i.getCreatureFactory().Create(creature, world, x, y);
	}
}
