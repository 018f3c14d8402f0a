/// <summary>The ammunition a player carries, by AmmoType, each up to its maximum.</summary>
public class AmmoCache
{
	private static readonly int[] defaultMax = { 300, 20, 100, 10, 40, 100 };

	private readonly int[] current = new int[(int)AmmoType.Count];
	private readonly int[] max = new int[(int)AmmoType.Count];

	/// <summary>Raised with the type, the new amount and the maximum.</summary>
	public event System.Action<AmmoType, int, int> onAmmoChange;

	public AmmoCache()
	{
		for (int i = 0; i < max.Length; i++)
			max[i] = defaultMax[i];
	}

	private static bool Valid(AmmoType type)
	{
		return (int)type >= 0 && type < AmmoType.Count;
	}

	public int GetAmmoCurrent(AmmoType type)
	{
		return Valid(type) ? current[(int)type] : 0;
	}

	public int GetAmmoMax(AmmoType type)
	{
		return Valid(type) ? max[(int)type] : 0;
	}

}
