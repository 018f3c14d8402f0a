/// <summary>
/// One goal line of a task. A struct: TaskUIAPI writes the fields of a fresh GoalInfo[] in place.
/// </summary>
public struct GoalInfo
{
	public string text;
	public bool complete;
}
