/// <summary>How a peer starts: who hears its events, which end it is, and the address (a server listens on 127.0.0.1:port).</summary>
public class ConnectionSettings
{
	public onNetworkEvent eventCallback;
	public ConnectionType connectionType;
	public string ipAddress;
	public int port;
}
