using Lidgren.Network;

/// <summary>
/// The host's peer: listens on 127.0.0.1 at the port and turns each client's connection changes
/// and data messages into NetworkEvents (with the client's connection as sender).
/// </summary>
public class Server : Peer
{
	public NetServer server;

	public Server(int port, onNetworkEvent netEvent) : base(new ConnectionSettings() { eventCallback = netEvent, connectionType = ConnectionType.Server, ipAddress = "127.0.0.1", port = port })
	{
		server = new NetServer(configuration);
		peer = server;
		server.Start();
		start();
	}

	/// <summary>The port it listens on.</summary>
	public int Port
	{
		get { return server.Port; }
	}

	protected override void onReceiveMessage(NetIncomingMessage msg)
	{
		switch(msg.MessageType) {
			case NetIncomingMessageType.StatusChanged:
				NetConnectionStatus status = (NetConnectionStatus)msg.ReadByte();
				if(status == NetConnectionStatus.Connected || status == NetConnectionStatus.Disconnected) {
					SendEvent(new NetworkEvent { type = status == NetConnectionStatus.Connected ? NetworkPacketType.Connect : NetworkPacketType.Disconnect, senderConnection = msg.SenderConnection, message = msg });
				}
				break;
			case NetIncomingMessageType.Data:
				// As on the client, the handler reads the message past its type byte, at once.
				NetworkPacketType type = (NetworkPacketType)msg.ReadByte();
				SendEvent(new NetworkEvent { type = type, message = msg, senderConnection = msg.SenderConnection });
				break;
		}
		server.Recycle(msg);
	}

	protected override void onStop()
	{
		server.Shutdown("Server stopped");
	}
}
