using Lidgren.Network;

/// <summary>A network event: a peer's connection change, or a message received (read past its type byte), as handed to its handler.</summary>
public class NetworkEvent
{
	public NetworkPacketType type;
	public NetConnection senderConnection;
	public NetIncomingMessage message;
}
