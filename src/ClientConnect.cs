using UnityEngine;

/// <summary>
/// Data needed when setting up a new connection.
/// </summary>
public class ClientConnect
{
    //data needed when establishing a new connection
    public ushort worldID;
    public ClientInfo info;
}
