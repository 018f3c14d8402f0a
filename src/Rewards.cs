using System.Collections.Generic;

/// <summary>Items waiting for the player to claim them (task rewards, things that didn't fit).</summary>
public class Rewards
{
	private readonly PlayerEntity player;
	public readonly List<Item> items = new List<Item>();

	public Rewards(PlayerEntity player)
	{
		this.player = player;
	}

	public int Count
	{
		get { return items.Count; }
	}

	public void Add(Item item)
	{
		if (item == null || item.isEmpty())
			return;
		items.Add(item.Copy());
		UpdateUI();
	}

	/// <summary>Moves each reward that fits into the inventory; true when none is left.</summary>
	public bool ClaimAll()
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (player.insertItem(items[i], true))
			{
				items.RemoveAt(i);
				i--;
			}
		}
		UpdateUI();
		return items.Count == 0;
	}

	/// <summary>Sends the page the rewards waiting: "Rewards.Update" (guids, charges).</summary>
	public void UpdateUI()
	{
		if (UIManager.v == null || !player.IsLocal)
			return;
		string[] guids = new string[items.Count];
		int[] charges = new int[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			guids[i] = items[i].TangibleGUID;
			charges[i] = items[i].Charges;
		}
		UIManager.v.TriggerEvent("Rewards.Update", guids, charges);
	}
}
