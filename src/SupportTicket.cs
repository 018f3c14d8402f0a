/// <summary>A support request from the options menu: the player's e-mail, a title and the text.</summary>
public class SupportTicket
{
	public string email;
	public string title;
	public string body;
}
