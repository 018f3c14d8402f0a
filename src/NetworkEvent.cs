using Lidgren.Network;

/// <summary>A message received from the network, as handed to its subject.</summary>
public class NetworkEvent
{
	public NetIncomingMessage message;
}
