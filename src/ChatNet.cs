/// <summary>Chat between the players of a network game.</summary>
public class ChatNet
{
	public void Speak(PlayerEntity speaker, string message)
	{
		speaker.Chat.Speak(message);
	}
}
