/// <summary>The first byte of a chest's placeable message.</summary>
public enum ChestMessage : byte
{
	Lock,
	Rename
}
