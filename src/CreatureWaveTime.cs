/// <summary>The waves of a defence, in the order they come (DefensePlatform).</summary>
public enum CreatureWaveTime
{
	Early,
	Middle,
	Finale
}
