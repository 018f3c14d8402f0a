/// <summary>The first byte of a command center's or teleporter's network message: 0 renames it.</summary>
public enum CommandCenterMessage : byte
{
	CC_MSG_RENAME = 0,
	SetNameMessage = 0
}
