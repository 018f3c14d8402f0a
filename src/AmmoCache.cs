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

	/// <summary>Adds up to the maximum; returns how much was taken.</summary>
	public int AddAmmo(AmmoType type, int amount)
	{
		if (!Valid(type) || amount <= 0)
			return 0;
		int added = System.Math.Min(amount, max[(int)type] - current[(int)type]);
		if (added <= 0)
			return 0;
		current[(int)type] += added;
		Changed(type);
		return added;
	}

	/// <summary>Takes that much when there is enough; false (and nothing taken) otherwise.</summary>
	public bool UseAmmo(AmmoType type, int amount)
	{
		if (!Valid(type) || amount < 0 || current[(int)type] < amount)
			return false;
		current[(int)type] -= amount;
		Changed(type);
		return true;
	}

	private void Changed(AmmoType type)
	{
		if (onAmmoChange != null)
			onAmmoChange(type, current[(int)type], max[(int)type]);
	}
}
