using UnityEngine;

/// <summary>
/// Class for storing information about a client connection
/// </summary>
public class ClientInfo
{
    /// <summary>
    /// True if the client has been approved to join the server
    /// </summary>
    public bool approved;
    /// <summary>
    /// Latency of the user
    /// </summary>
    public float latency;

    /// <summary>
    /// The network connection of the player
    /// </summary>
    public Lidgren.Network.NetConnection connection;

    /// <summary>
    /// The object being observed for network updates from this client
    /// </summary>
    public NetworkObserver observer;

    /// <summary>
    /// The session ID for this user.  Currently only valid on the host
    /// </summary>
    public int sessionID = -1;

    /// <summary>
    /// User tag for storage of extra information ( Character, etc )
    /// </summary>
    public object userTag;

    /// <summary>
    /// Casts the stored user tag to T; a wrong type throws and a null tag only works for reference
    /// types.
    /// </summary>
    public T getTag<T>()
    {
        return (T)userTag;
    }
}
