/// <summary>Hears a peer's network events (on the main thread).</summary>
public delegate void onNetworkEvent(NetworkEvent evt);
