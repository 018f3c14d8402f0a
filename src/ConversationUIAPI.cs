/// <summary>
/// The NPC dialogue panel. Events: conversation.show NAME TEXT [OPTIONS] (a node of the open
/// dialogue), conversation.close. Calls: conversation.choose INDEX (an offered option),
/// conversation.close; a client's host makes the same choice and close.
/// </summary>
public static class ConversationUIAPI
{
	public static void Bind()
	{
		UIManager.RegisterEvent("conversation.choose", new System.Action<int>(index => {
			if(Conversation.current != null) {
				Conversation.current.player.Network.Converse(index);
				Conversation.current.Choose(index);
			}
		}));
		UIManager.RegisterEvent("conversation.close", new System.Action(() => {
			if(Conversation.current != null) {
				Conversation.current.player.Network.Converse(-1);
				Conversation.current.End();
			}
		}));
	}

	public static void Show(string name, string text, string[] options)
	{
		if(UIManager.v != null) {
			UIManager.v.TriggerEvent("conversation.show", name, text, options);
		}
	}

	public static void Close()
	{
		if(UIManager.v != null) {
			UIManager.v.TriggerEvent("conversation.close");
		}
	}
}
