/// <summary>The world save slots on the main menu. The page calls nothing here yet.</summary>
public static class WorldSaveUIAPI
{
	public static void Bind()
	{
	}
}
