/// <summary>An inventory slot holding an item that fits (its text and slot index).</summary>
public class SchematicItemValid
{
	public string info;
	public int slot;
}
