/// <summary>A player's chat: a line spoken is remembered (the UI shows it; nothing is printed).</summary>
public class Chat
{
	private readonly PlayerEntity player;

	public string lastLine;

	public Chat(PlayerEntity player)
	{
		this.player = player;
	}

	public void Speak(string message)
	{
		lastLine = message;
	}
}
