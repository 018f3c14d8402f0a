using System.Collections.Generic;

/// <summary>
/// The reward claim panel: the items the local player has been given and not yet claimed.
/// UIManager binds the claim call ("ClaimItemRewards") itself.
/// </summary>
public static class ItemClaimAPI
{
	public static void Bind()
	{
	}

	/// <summary>Sends the local player's claimable rewards, each with its icon and tooltip.</summary>
	public static void SendList()
	{
		if (UIManager.v == null || EGame.i == null)
			return;
		PlayerEntity player = EGame.i.getLocalPlayer();
		if (player == null || player.Container == null || player.Container.rewards == null)
			return;
		var list = new List<ItemSlotInfo>();
		foreach (Item item in player.Container.rewards.items)
		{
			if (item == null || item.isEmpty())
				continue;
			list.Add(new ItemSlotInfo {
				icon = TangibleData.GetItemIconInfo(item),
				tooltip = TangibleData.GetToolTip(item, true).GetInfoObject()
			});
		}
		ItemSlotInfo[] rewards = list.ToArray();
		ThreadEvents.Main(() => {
			if (UIManager.v != null)
				UIManager.v.TriggerEvent("itemclaim.list", (object)rewards);
		});
	}
}
