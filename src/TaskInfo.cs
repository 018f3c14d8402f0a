/// <summary>A task (quest) in the task log: its texts, reward item guids, state and eight goal lines.</summary>
public class TaskInfo
{
	public string guid;
	public string title;
	public string desc;
	public string[] rewards;
	public string state;
	public bool abortable;
	public GoalInfo[] goals;
}
