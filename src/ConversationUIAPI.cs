/// <summary>The NPC conversation panel. Dialogue comes with the NPCs in a later issue; nothing is bound yet.</summary>
public static class ConversationUIAPI
{
	public static void Bind()
	{
	}
}
