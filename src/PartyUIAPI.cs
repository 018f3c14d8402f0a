/// <summary>The party panel: no file of the game calls a party, so it binds nothing.</summary>
public static class PartyUIAPI
{
	public static void Bind()
	{
	}
}
