/// <summary>
/// One rank of a research category as the research panel lays it out. A struct, so that the array
/// of them goes to the page as one argument (an array of a class would spread over TriggerEvent's
/// params).
/// </summary>
public struct KnowledgeSetupInfo
{
	public string category;
	public int rank;
	public bool unlocked;
	public string unlockedCategory;
	public string name;
	public string iconPath;
	public ItemSlotInfo[] itemSlotList;
	public string[] schemGUIDList;
}
