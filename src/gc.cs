/// <summary>
/// The game's two global services: the network object and the system clock, camera and sound.
/// </summary>
public static class gc
{
	public static ENet net;
	public static GameSystem system;
}
