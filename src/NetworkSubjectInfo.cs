using Lidgren.Network;

/// <summary>A network subject's id (given by ENet.RegisterSubject), scope and world.</summary>
public class NetworkSubjectInfo
{
	public ushort uniqueID;
	public int worldID;
	public NetworkScope networkScope;

	/// <summary>
	/// Sends the subject's message to the players in its scope (reliably or not). There is no
	/// transport in this build, so nothing is sent.
	/// </summary>
	public void SendSubjectMessage(INetworkSubject subject, bool reliable, NetOutgoingMessage msg)
	{
	}
}
