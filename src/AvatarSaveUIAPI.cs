/// <summary>The avatar (character) save slots on the main menu. The page calls nothing here yet.</summary>
public static class AvatarSaveUIAPI
{
	public static void Bind()
	{
	}
}
