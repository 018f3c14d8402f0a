/// <summary>A creature's hate toward one target.</summary>
public class AggroTarget
{
	public IAggroTarget target;
	public float hate;
}
