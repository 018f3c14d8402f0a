/// <summary>
/// The hacking mini-game panel, updated each UI frame. Hacking comes with the world events that
/// use it in a later issue: nothing is bound and no game is running yet.
/// </summary>
public static class HackingGameUIAPI
{
	public static void Bind()
	{
	}

	public static void OnUpdate()
	{
	}
}
