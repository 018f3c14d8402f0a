using Lidgren.Network;

/// <summary>A network subject's id (given by ENet.RegisterSubject), scope and world.</summary>
public class NetworkSubjectInfo
{
	public ushort uniqueID;
	public int worldID;
	public NetworkScope networkScope;

	/// <summary>
	/// Sends the subject's message (reliably or not): a client's to the host, the host's to the
	/// players of its world who know it. Single player sends nothing.
	/// </summary>
	public void SendSubjectMessage(INetworkSubject subject, bool reliable, NetOutgoingMessage msg)
	{
		if(gc.net != null) {
			gc.net.SendSubjectMessage(subject, reliable, msg);
		}
	}
}
