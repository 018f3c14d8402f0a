/// <summary>The first byte of a TowerHardpoint's network message.</summary>
public enum TowerPacket : byte
{
	Build,
	Destroy,
	Upgrade,
	TowerMessage
}
