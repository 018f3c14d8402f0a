/// <summary>The parts a ToolRenderer draws a tool from (its toolParts index).</summary>
public enum ToolPart
{
	Frame
}
