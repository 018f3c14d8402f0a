using Lidgren.Network;

/// <summary>
/// What the server tells one player's client (chest windows, refusals, items given, its health,
/// shield and energy). In single player the
/// player is on this machine: a refusal shows as a banner, and the chest calls have no other side.
/// On a host each goes to the player's client as a PlayerLink message (Receive shows it there);
/// a client's CloseChest tells the host instead.
/// </summary>
public class PlayerLink
{
	private enum Link : byte { Locked, OpenChest, CloseChest, Give, Stats }

	private readonly PlayerEntity player;
	private int sentHealth = -1, sentShield, sentEnergy;

	public PlayerLink(PlayerEntity player)
	{
		this.player = player;
	}

	/// <summary>The message to the player's client, or null when the player is not a host's remote player.</summary>
	private NetOutgoingMessage Start(Link link)
	{
		if (!gc.net.IsServer || player.IsLocal)
			return null;
		NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.PlayerLink);
		msg.Write((byte)link);
		return msg;
	}

	private void Send(NetOutgoingMessage msg)
	{
		ENet.i.SendTo(ENet.i.ClientOf(player), msg, true);
	}

	/// <summary>Tells the player that holder has what they tried to use.</summary>
	public void SendLockedMessage(LockedMessages message, PlayerEntity holder)
	{
		string who = holder != null && !string.IsNullOrEmpty(holder.name) ? holder.name : "another player";
		NetOutgoingMessage msg = Start(Link.Locked);
		if (msg != null)
		{
			msg.Write((byte)message);
			msg.Write(who);
			Send(msg);
		}
		else if (player.IsLocal)
			ShowLocked(message, who);
	}

	private static void ShowLocked(LockedMessages message, string who)
	{
		switch (message)
		{
			case LockedMessages.Chest:
				BannerTextUIAPI.AddWarningBannerText("This chest is in use by " + who + ".");
				break;
		}
	}

	/// <summary>The server opened the chest for this player: the client gets its tile, world and items.</summary>
	public void OpenChest(Chest chest)
	{
		NetOutgoingMessage msg = Start(Link.OpenChest);
		if (msg == null)
			return;
		WriteChest(msg, (ushort)chest.placeable.area[0].x, (ushort)chest.placeable.area[0].y, chest.placeable.world.worldID);
		msg.Write((ushort)chest.sack.Count);
		for (int i = 0; i < chest.sack.Count; i++)
			PlayerNetwork.WriteItem(msg, chest.sack[i]);
		Send(msg);
	}

	/// <summary>The chest at (x, y) of that world closed for this player (a client tells the host it closed it).</summary>
	public void CloseChest(ushort x, ushort y, int worldID)
	{
		if (gc.net.IsClient)
		{
			player.Network.CloseChest(x, y, worldID);
			return;
		}
		NetOutgoingMessage msg = Start(Link.CloseChest);
		if (msg == null)
			return;
		WriteChest(msg, x, y, worldID);
		Send(msg);
	}

	/// <summary>The host gives the client's player the item (it goes into the client's inventory).</summary>
	public void GiveItem(Item item)
	{
		NetOutgoingMessage msg = Start(Link.Give);
		if (msg == null)
			return;
		PlayerNetwork.WriteItem(msg, item);
		Send(msg);
	}

	/// <summary>Host: the player's health, shield and energy, to its client when they changed since last sent.</summary>
	public void SendStats()
	{
		NetOutgoingMessage msg = player.health != sentHealth || player.shield != sentShield || player.energy != sentEnergy ? Start(Link.Stats) : null;
		if (msg == null)
			return;
		sentHealth = player.health;
		sentShield = player.shield;
		sentEnergy = player.energy;
		msg.Write(sentHealth);
		msg.Write(sentShield);
		msg.Write(sentEnergy);
		Send(msg);
	}

	private static void WriteChest(NetOutgoingMessage msg, ushort x, ushort y, int worldID)
	{
		msg.Write(worldID);
		msg.Write(x);
		msg.Write(y);
	}

	/// <summary>Client: what the host told the local player.</summary>
	public static void Receive(NetIncomingMessage msg)
	{
		Link link = (Link)msg.ReadByte();
		if (link == Link.Locked)
		{
			LockedMessages message = (LockedMessages)msg.ReadByte();
			ShowLocked(message, msg.ReadString());
			return;
		}
		PlayerEntity local = EGame.i.getLocalPlayer();
		if (link == Link.Give)
		{
			local.insertItem(PlayerNetwork.ReadItem(msg), true);
			return;
		}
		if (link == Link.Stats)
		{
			local.health = msg.ReadInt32();
			local.shield = msg.ReadInt32();
			local.energy = msg.ReadInt32();
			StatsUIAPI.SendHealthChange(local.health, local.maxHealth);
			StatsUIAPI.SendShieldChange(local.shield, local.maxShield);
			StatsUIAPI.SendEnergyChange(local.energy, local.maxEnergy);
			return;
		}
		EdgeDynamicWorld world = EGame.i.getCurrentWorld();
		int worldID = msg.ReadInt32();
		Placeable placeable = world != null && world.worldID == worldID ? world.placeableLayer.GetPlaceable(msg.ReadUInt16(), msg.ReadUInt16()) : null;
		Chest chest = placeable != null ? placeable.script as Chest : null;
		if (chest == null)
			return;
		if (link == Link.CloseChest)
		{
			chest.Close();
			return;
		}
		int count = msg.ReadUInt16();
		for (int n = 0; n < count; n++)
		{
			Item item = PlayerNetwork.ReadItem(msg);
			if (n < chest.sack.Count)
				chest.sack[n].Set(item.isEmpty() ? Item.ItemEmpty : item, false);
		}
		chest.Open();
	}
}
