/// <summary>A component as fitted to one tool: which, at what rank, on which tool.</summary>
public class ToolComponentData
{
	public ToolComponent component;
	public int rank;
	public Tool tool;
}
