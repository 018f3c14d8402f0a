/// <summary>The party panel. Parties come with multiplayer in a later issue; nothing is bound yet.</summary>
public static class PartyUIAPI
{
	public static void Bind()
	{
	}
}
