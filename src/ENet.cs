using CommonEOS;
using Lidgren.Network;
using UnityEngine;

/// <summary>
/// The game's network object (gc.net). In single player it is neither client nor server and
/// nothing is sent.
/// </summary>
public class ENet
{
	public static ENet i;

	public bool IsClient;
	public bool IsServer;
	public bool IsConnected;
	public ChatNet chatNet = new ChatNet();

	public ENet()
	{
		i = this;
	}

	public void ConnectServer(string host, int port)
	{
		Debug.Log("Connecting to " + host + ":" + port);
	}

	public void stop()
	{
		IsClient = false;
		IsServer = false;
		IsConnected = false;
	}

	/// <summary>The chunk of the world a client has received there; none in single player.</summary>
	public void getWorldNetChunk(float x, float y, int worldID, out WorldNetChunk chunk)
	{
		chunk = null;
	}

	public NetOutgoingMessage CreateMessage(byte type)
	{
		NetOutgoingMessage msg = new NetOutgoingMessage();
		msg.Write(type);
		return msg;
	}
}
