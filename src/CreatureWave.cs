/// <summary>A wave of a defence: how many of which creature, and whether it has come.</summary>
public class CreatureWave
{
	public CreatureData creatureData;
	public int amount;
	public bool spawned;
}
