using System.Collections.Generic;

/// <summary>
/// The tasks a player can take: every quest whose data is marked "billboard" and that the player
/// doesn't have. Accepting one (ClickAccept, from the task panel) adds it to the quest log; a client's
/// host takes it too, and runs it.
/// </summary>
public class Billboard
{
	/// <summary>How long a listing stays offered, in seconds.</summary>
	public const double ListingTime = 3600.0;

	private readonly PlayerEntity player;
	private readonly List<QuestListingInfo> listings = new List<QuestListingInfo>();

	public Billboard(PlayerEntity player)
	{
		this.player = player;
		if (EGame.i == null || EGame.i.getDatabase() == null)
			return;
		foreach (QuestData quest in EGame.i.getDatabase().getTangibles<QuestData>())
		{
			if (quest.billboard)
				listings.Add(new QuestListingInfo { quest = quest, seed = StableSeed(quest.guid), timeRemaining = ListingTime });
		}
	}

	private static int StableSeed(string text)
	{
		int seed = 17;
		foreach (char c in text ?? string.Empty)
			seed = (seed * 31 + c) & 0xFFFF;
		return seed;
	}

	/// <summary>Each frame: the listings count down; one whose time runs out leaves the board.</summary>
	public void Update(float dt)
	{
		for (int i = listings.Count - 1; i >= 0; i--)
		{
			QuestListingInfo listing = listings[i];
			listing.timeRemaining -= dt;
			if (listing.timeRemaining > 0)
				continue;
			listings.RemoveAt(i);
			if (player.IsLocal)
				TaskUIAPI.OnBillboardEvent(BillboardEvent.Remove, listing);
		}
	}

	public QuestListingInfo[] GetQuestListings()
	{
		return listings.ToArray();
	}

	/// <summary>The player took the listing of that quest and seed: it leaves the board and becomes an active quest.</summary>
	public void ClickAccept(string guid, int seed)
	{
		QuestListingInfo info = null;
		foreach (QuestListingInfo listing in listings)
		{
			if (listing.quest.guid == guid && listing.seed == seed)
			{
				info = listing;
				break;
			}
		}
		if (info == null)
			return;
		if (player.Stats.quests.GetActiveQuest(guid) != null)
		{
			BannerTextUIAPI.AddWarningBannerText("You already have this task.");
			return;
		}
		listings.Remove(info);
		player.Network.TakeQuest(guid, seed);
		if (player.IsLocal)
			TaskUIAPI.OnBillboardEvent(BillboardEvent.Accept, info);
		player.Stats.quests.AddQuest(info.quest, info.seed);
	}
}
