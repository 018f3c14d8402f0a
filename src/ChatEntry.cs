/// <summary>One line of an ambient chat: who says it, and the seconds until the next line.</summary>
public class ChatEntry
{
	public string speakerGUID;
	public string speakerLine;
	public float delay;
}
