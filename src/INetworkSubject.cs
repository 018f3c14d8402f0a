/// <summary>Something with a network id (info.uniqueID) that sends and receives its own messages.</summary>
public interface INetworkSubject
{
	NetworkSubjectInfo info { get; }
	byte SubjectTypeID { get; }
	int SubjectChannelID { get; }
	/// <summary>Writes the subject's part of an outgoing message of that kind.</summary>
	void CreatePacket(SubjectEvent eventType, NetworkEvent evt);
	/// <summary>Reads the subject's part of a received message of that kind.</summary>
	void ReceivePacket(SubjectEvent eventType, NetworkEvent evt);
	void OnDisconnected();
}
