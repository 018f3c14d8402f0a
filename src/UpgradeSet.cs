using System.Collections.Generic;

/// <summary>
/// How many levels of each PlayerUpgrade a player has bought (0 to MaxLevel). Buying a level adds
/// its UpgradeData's attributes to the player's and hands over its gifts.
/// </summary>
public class UpgradeSet
{
	public const int MaxLevel = 10;
	public const int UpgradeCount = 6;

	private static readonly Dictionary<int, UpgradeData> dataCache = new Dictionary<int, UpgradeData>();

	private readonly PlayerEntity player;
	private readonly int[] levels = new int[UpgradeCount];

	public event System.Action<UpgradeSet, PlayerUpgrade> onUpgrade;

	public UpgradeSet(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>The levels bought of that upgrade.</summary>
	public int GetUpgrade(PlayerUpgrade upgrade)
	{
		int index = (int)upgrade;
		return index >= 0 && index < UpgradeCount ? levels[index] : 0;
	}

	/// <summary>The data of a level (0 is the first); never null.</summary>
	public static UpgradeData GetUpgradeData(PlayerUpgrade upgrade, int level)
	{
		int key = (int)upgrade * 1000 + level;
		UpgradeData data;
		if (dataCache.TryGetValue(key, out data))
			return data;
		if (EGame.i != null && EGame.i.getDatabase() != null)
		{
			foreach (UpgradeData candidate in EGame.i.getDatabase().getTangibles<UpgradeData>())
			{
				if (candidate.upgrade == upgrade && candidate.level == level)
				{
					data = candidate;
					break;
				}
			}
		}
		if (data == null)
			data = UpgradeData.CreateEmpty(upgrade, level);
		else
			dataCache[key] = data;
		return data;
	}

	/// <summary>Buys the next level: false when the upgrade is maxed out.</summary>
	public bool Upgrade(PlayerUpgrade upgrade)
	{
		int index = (int)upgrade;
		if (index < 0 || index >= UpgradeCount || levels[index] >= MaxLevel)
			return false;
		UpgradeData data = GetUpgradeData(upgrade, levels[index]);
		levels[index]++;
		player.Stats.attributes.Add(data.attributes);
		if (data.gifts != null)
		{
			foreach (string guid in data.gifts)
			{
				Item gift = new Item { TangibleGUID = guid, Charges = 1 };
				if (!player.insertItem(gift, true))
					player.Container.AddReward(gift);
			}
		}
		if (onUpgrade != null)
			onUpgrade(this, upgrade);
		return true;
	}
}
