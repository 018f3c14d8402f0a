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

	private readonly System.Collections.Generic.Dictionary<ushort, INetworkSubject> subjects = new System.Collections.Generic.Dictionary<ushort, INetworkSubject>();
	private ushort nextSubjectID = 1;

	/// <summary>Gives the subject the next network id (its info.uniqueID) and keeps it under that id.</summary>
	public void RegisterSubject(INetworkSubject subject)
	{
		subject.info.uniqueID = nextSubjectID++;
		subjects[subject.info.uniqueID] = subject;
	}

	/// <summary>The subject registered under that id, or null.</summary>
	public INetworkSubject GetNetworkSubject(ushort id)
	{
		INetworkSubject subject;
		return subjects.TryGetValue(id, out subject) ? subject : null;
	}

	/// <summary>A message with no type byte (a payload another message wraps, as Placeable.SendMessage does).</summary>
	public NetOutgoingMessage CreateMessage()
	{
		return new NetOutgoingMessage();
	}

	public NetOutgoingMessage CreateMessage(byte type)
	{
		NetOutgoingMessage msg = new NetOutgoingMessage();
		msg.Write(type);
		return msg;
	}
}
