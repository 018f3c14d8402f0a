/// <summary>
/// The world event the local player is in, for the event tracker. A struct: TaskUIAPI keeps the
/// last one sent in a field and writes its fields in place; an empty one (no name) hides it.
/// </summary>
public struct PredefinedEventInfo
{
	public string name;
	public string goal;
	public string conditional;
	public float distance;
	public bool complete;
}
