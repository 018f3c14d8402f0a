/// <summary>
/// Floating burst texts over the world, refreshed from UIManager's draw pass. No part of the game
/// raises a burst text yet, so there is nothing to bind or to send.
/// </summary>
public static class BurstTextUIAPI
{
	public static void Bind()
	{
	}

	public static void UpdateBurstText()
	{
	}
}
