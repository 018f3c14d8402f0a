/// <summary>
/// What the server tells one player's client (chest windows, refusals). In single player the
/// player is on this machine: a refusal shows as a banner, and the chest messages have no other
/// side to reach (they come with the network issue).
/// </summary>
public class PlayerLink
{
	private readonly PlayerEntity player;

	public PlayerLink(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>Tells the player that holder has what they tried to use.</summary>
	public void SendLockedMessage(LockedMessages message, PlayerEntity holder)
	{
		if (!player.IsLocal)
			return;
		string who = holder != null && !string.IsNullOrEmpty(holder.name) ? holder.name : "another player";
		switch (message)
		{
			case LockedMessages.Chest:
				BannerTextUIAPI.AddWarningBannerText("This chest is in use by " + who + ".");
				break;
		}
	}

	/// <summary>The server opened the chest for this player.</summary>
	public void OpenChest(Chest chest)
	{
	}

	/// <summary>The chest at (x, y) of that world closed for this player.</summary>
	public void CloseChest(ushort x, ushort y, int worldID)
	{
	}
}
