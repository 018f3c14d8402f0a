/*
 * Wraps a Lidgren NetClient as the game's client peer. The constructor builds it from the base
 * configuration, starts it and connects to the given address. onReceiveMessage turns incoming
 * connection-status and data messages into NetworkEvents passed to SendEvent. It also keeps the
 * server connection and the latency from the messages it sees.
 */
using UnityEngine;

public class Client : Peer
{
    public Lidgren.Network.NetClient client;

    public float latency;

    public Lidgren.Network.NetConnection serverConnection;

    public Client(string ipAddress, int port, onNetworkEvent netEvent) : base(new ConnectionSettings() { eventCallback = netEvent, connectionType = ConnectionType.Client, ipAddress = ipAddress, port = port })
    {
        client = new Lidgren.Network.NetClient(configuration);
        peer = client;

        client.Start();
        client.Connect(ipAddress, port);
        start();
    }

    public override double RemoteTime
    {
        get
        {
            // Maps the local network clock onto the server's clock. Before any message with a
            // sender has arrived, the local time is returned.
            if (serverConnection != null)
                return serverConnection.GetRemoteTime(Lidgren.Network.NetTime.Now);
            return Lidgren.Network.NetTime.Now;
        }
    }

    protected override void onReceiveMessage(Lidgren.Network.NetIncomingMessage msg)
    {
        //only 1 func for getting messages for the client, so grab this from each that has a sender
        if (msg.SenderConnection != null)
            serverConnection = msg.SenderConnection;

        switch (msg.MessageType)
        {
            case Lidgren.Network.NetIncomingMessageType.StatusChanged:
                // The first byte of a status message is the new status. Statuses other than
                // Connected and Disconnected are ignored.
                Lidgren.Network.NetConnectionStatus status = (Lidgren.Network.NetConnectionStatus)msg.ReadByte();
                switch (status)
                {
                    case Lidgren.Network.NetConnectionStatus.Connected:
                        SendEvent(new NetworkEvent { type = NetworkPacketType.Connect, senderConnection = msg.SenderConnection, message = msg });
                        break;
                    case Lidgren.Network.NetConnectionStatus.Disconnected:
                        SendEvent(new NetworkEvent { type = NetworkPacketType.Disconnect, senderConnection = msg.SenderConnection, message = msg });
                        break;
                }
                break;
            case Lidgren.Network.NetIncomingMessageType.Data:
                {
                    // The first byte of each data message is the packet type, and the rest stays
                    // unread for the event's handler.
                    NetworkPacketType type = (NetworkPacketType)msg.ReadByte();

                    SendEvent(new NetworkEvent { type = type, message = msg, senderConnection = msg.SenderConnection });
                }
                break;
            case Lidgren.Network.NetIncomingMessageType.ConnectionLatencyUpdated:
                latency = msg.ReadFloat();
                break;
        }
        // Returns the message to the client's pool once it has been dispatched, so the event's
        // reader has to be done with it by then.
        client.Recycle(msg);
    }

    protected override void onStop()
    {
        client.Disconnect(string.Empty);
    }
}
