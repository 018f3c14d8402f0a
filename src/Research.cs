using System.Collections.Generic;

/// <summary>
/// A player's research: XP in each KnowledgeCategory. The ranks of a category are its unmarked
/// KnowledgeData in order of xpRequirement; the marked ones are milestones between ranks. A
/// category is locked while some knowledge names it as its unlockedCategory and the player hasn't
/// reached that knowledge.
/// </summary>
public class Research
{
	private const int CategoryCount = (int)KnowledgeCategory.Count;

	private static List<KnowledgeData>[] sorted;

	private readonly PlayerEntity player;
	private readonly uint[] xp = new uint[CategoryCount];

	/// <summary>Which categories the player may research, by category index.</summary>
	public bool[] UnlockedKnowledges = new bool[CategoryCount];

	/// <summary>Raised on each AddXP with the category, its new XP, and whether the rank changed.</summary>
	public event System.Action<KnowledgeCategory, uint, bool> onChange;

	/// <summary>
	/// Every KnowledgeData of the database by category (ranks and milestones, in order of
	/// xpRequirement, then rank); read from the database on first use.
	/// </summary>
	public static List<KnowledgeData>[] sortedKnowledgeData
	{
		get
		{
			if (sorted != null)
				return sorted;
			List<KnowledgeData>[] lists = new List<KnowledgeData>[CategoryCount];
			for (int i = 0; i < CategoryCount; i++)
				lists[i] = new List<KnowledgeData>();
			if (EGame.i == null || EGame.i.getDatabase() == null)
				return lists;
			foreach (KnowledgeData data in EGame.i.getDatabase().getTangibles<KnowledgeData>())
			{
				if (data.category < KnowledgeCategory.Count)
					lists[(int)data.category].Add(data);
			}
			foreach (List<KnowledgeData> list in lists)
			{
				list.Sort((a, b) => a.xpRequirement != b.xpRequirement ? a.xpRequirement.CompareTo(b.xpRequirement) : a.rank.CompareTo(b.rank));
			}
			sorted = lists;
			return sorted;
		}
	}

	public Research(PlayerEntity player)
	{
		this.player = player;
		for (int i = 0; i < CategoryCount; i++)
			UnlockedKnowledges[i] = true;
		foreach (List<KnowledgeData> list in sortedKnowledgeData)
		{
			foreach (KnowledgeData data in list)
			{
				KnowledgeCategory unlocked;
				if (TryCategory(data.unlockedCategory, out unlocked))
					UnlockedKnowledges[(int)unlocked] = false;
			}
		}
	}

	private static bool Valid(KnowledgeCategory category)
	{
		return (int)category >= 0 && category < KnowledgeCategory.Count;
	}

	private static bool TryCategory(string name, out KnowledgeCategory category)
	{
		category = KnowledgeCategory.Count;
		return !string.IsNullOrEmpty(name) && System.Enum.TryParse<KnowledgeCategory>(name, true, out category) && Valid(category);
	}

	private static List<KnowledgeData> Ranks(KnowledgeCategory category)
	{
		List<KnowledgeData> ranks = new List<KnowledgeData>();
		if (!Valid(category))
			return ranks;
		foreach (KnowledgeData data in sortedKnowledgeData[(int)category])
		{
			if (!data.marked)
				ranks.Add(data);
		}
		return ranks;
	}

	public uint GetXP(KnowledgeCategory category)
	{
		return Valid(category) ? xp[(int)category] : 0u;
	}

	/// <summary>
	/// The rank reached (0 for none), its data (null for none) and the next rank's data (null when
	/// the category is maxed out).
	/// </summary>
	public void GetCurrentRankData(KnowledgeCategory category, ref int currentRank, ref KnowledgeData current, ref KnowledgeData next)
	{
		currentRank = 0;
		current = null;
		next = null;
		uint have = GetXP(category);
		foreach (KnowledgeData data in Ranks(category))
		{
			if (have >= (uint)System.Math.Max(0, data.xpRequirement))
			{
				current = data;
				currentRank++;
			}
			else
			{
				next = data;
				break;
			}
		}
	}

	public int GetCurrentRank(KnowledgeCategory category)
	{
		int rank = 0;
		KnowledgeData current = null, next = null;
		GetCurrentRankData(category, ref rank, ref current, ref next);
		return rank;
	}

	/// <summary>The XP still needed to reach the next rank (0 when maxed out).</summary>
	public int GetNextRankXPRequired(KnowledgeCategory category)
	{
		int rank = 0;
		KnowledgeData current = null, next = null;
		GetCurrentRankData(category, ref rank, ref current, ref next);
		if (next == null)
			return 0;
		return System.Math.Max(0, next.xpRequirement - (int)GetXP(category));
	}

	/// <summary>The milestones after the rank current (null: from the start) and before the rank after it.</summary>
	public List<KnowledgeData> GetMarkedBetweenRank(KnowledgeCategory category, KnowledgeData current)
	{
		List<KnowledgeData> list = new List<KnowledgeData>();
		if (!Valid(category))
			return list;
		int low = current != null ? current.xpRequirement : int.MinValue;
		int high = int.MaxValue;
		foreach (KnowledgeData data in Ranks(category))
		{
			if (data.xpRequirement > low)
			{
				high = data.xpRequirement;
				break;
			}
		}
		foreach (KnowledgeData data in sortedKnowledgeData[(int)category])
		{
			if (data.marked && data.xpRequirement > low && data.xpRequirement < high)
				list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// Adds XP to a category. Each knowledge passed unlocks its unlockedCategory; notify shows a
	/// banner for a new rank. source is who gave it (unused for now).
	/// </summary>
	public void AddXP(KnowledgeCategory category, uint amount, bool notify, object source)
	{
		if (!Valid(category) || amount == 0)
			return;
		int index = (int)category;
		int oldRank = GetCurrentRank(category);
		uint oldXP = xp[index];
		xp[index] = oldXP + amount < oldXP ? uint.MaxValue : oldXP + amount;
		foreach (KnowledgeData data in sortedKnowledgeData[index])
		{
			uint need = (uint)System.Math.Max(0, data.xpRequirement);
			if (need > oldXP && need <= xp[index])
			{
				KnowledgeCategory unlocked;
				if (TryCategory(data.unlockedCategory, out unlocked) && !UnlockedKnowledges[(int)unlocked])
				{
					UnlockedKnowledges[(int)unlocked] = true;
					if (player != null && player.IsLocal)
						StatsUIAPI.OnKnowledgeUnlocked(unlocked);
				}
			}
		}
		int newRank = GetCurrentRank(category);
		bool rankChange = newRank != oldRank;
		if (rankChange && notify && player != null && player.IsLocal)
		{
			int rank = 0;
			KnowledgeData current = null, next = null;
			GetCurrentRankData(category, ref rank, ref current, ref next);
			BannerTextUIAPI.AddInfoBannerText("Knowledge gained: " + (current != null ? current.name : category.ToString()));
		}
		if (onChange != null)
			onChange(category, xp[index], rankChange);
	}
}
