/// <summary>Which end of a connection a peer is.</summary>
public enum ConnectionType
{
	Client,
	Server
}
