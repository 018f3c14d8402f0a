/// <summary>A saved NPC, read by NPCManager.Load and made live by NPCManager.Ready.</summary>
public class NPCInfo
{
	public NPCData data;
	public byte state;
	public CustomData customData;
}
