/// <summary>One entry of a teleport destination list sent to the UI page.</summary>
public struct TeleportInfo
{
	public int id;
	public string name;
	public float posX;
	public float posY;
}
