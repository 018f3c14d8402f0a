/// <summary>
/// A saved server entry in Settings.serverSaves, holding its address and nickname.
/// </summary>
public class ServerSave
{
	public string address;
	public string nickname;
}
