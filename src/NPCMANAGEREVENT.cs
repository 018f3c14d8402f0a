/// <summary>NPCManager's network messages: NPCChat, one line of an ambient chat.</summary>
public enum NPCMANAGEREVENT : byte
{
	NPCChat
}
