using System.Net;
using Lidgren.Network;

/// <summary>
/// One end of a Lidgren connection (Client or Server). Once started, the messages it receives are
/// read on the main thread, at the start of the frame after they arrive, and each goes through
/// onReceiveMessage, which turns it into NetworkEvents for the settings' callback.
/// </summary>
public abstract class Peer
{
	protected ConnectionSettings settings;
	protected NetPeerConfiguration configuration;
	protected NetPeer peer;

	protected Peer(ConnectionSettings settings)
	{
		this.settings = settings;
		configuration = new NetPeerConfiguration("Game") { LocalAddress = IPAddress.Loopback };
		if(settings.connectionType == ConnectionType.Server) {
			configuration.Port = settings.port;
		}
	}

	/// <summary>The other end's clock (NetTime seconds); a server's own.</summary>
	public virtual double RemoteTime
	{
		get { return NetTime.Now; }
	}

	/// <summary>Starts handing received messages to onReceiveMessage (call once the Lidgren peer runs).</summary>
	protected void start()
	{
		peer.RegisterReceivedCallback(state => {
			NetIncomingMessage msg;
			while(peer != null && peer.Status == NetPeerStatus.Running && (msg = peer.ReadMessage()) != null) {
				onReceiveMessage(msg);
			}
		});
	}

	public void SendEvent(NetworkEvent evt)
	{
		if(settings.eventCallback != null) {
			settings.eventCallback(evt);
		}
	}

	/// <summary>Sends the message to that connection (reliably and in order, or not).</summary>
	public void Send(NetOutgoingMessage msg, NetConnection to, bool reliable)
	{
		peer.SendMessage(msg, to, reliable ? NetDeliveryMethod.ReliableOrdered : NetDeliveryMethod.Unreliable, 0);
	}

	/// <summary>Ends its connections and the peer; nothing more is received.</summary>
	public void stop()
	{
		onStop();
		peer.Shutdown("Stopped");
	}

	protected abstract void onReceiveMessage(NetIncomingMessage msg);

	protected abstract void onStop();
}
