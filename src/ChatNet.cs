using Lidgren.Network;

/// <summary>
/// Chat between the players of a network game. A client sends its line to the host; the host
/// speaks it for the client's player and sends "name: line" to every player, or answers a slash
/// command to its sender alone. Clients print what the host sends.
/// </summary>
public class ChatNet
{
	public void Speak(PlayerEntity speaker, string message)
	{
		if (gc.net.IsClient)
		{
			NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.Chat);
			msg.Write(message);
			ENet.i.SendToServer(msg, true);
			return;
		}
		speaker.Chat.Speak(message);
		if (gc.net.IsServer)
		{
			foreach (ClientInfo client in ENet.i.clients.Values)
				ENet.i.SendTo(client, Line(speaker.name + ": " + message), true);
		}
	}

	private static NetOutgoingMessage Line(string line)
	{
		NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.Chat);
		msg.Write(line);
		return msg;
	}

	/// <summary>A chat message: on the host, a line of that client's player; on a client, a line to print.</summary>
	public void Receive(PlayerEntity speaker, NetIncomingMessage msg)
	{
		string line = msg.ReadString();
		if (!gc.net.IsServer)
		{
			if (UIManager.v != null)
				UIManager.ChatPrint(line);
		}
		else if (line.StartsWith(SlashCommands.prefix))
			ENet.i.SendTo(ENet.i.ClientOf(speaker), Line(SlashCommands.ProcessCommand(line, speaker)), true);
		else
			Speak(speaker, line);
	}
}
