/// <summary>The kinds of network subject message: its first description, and its own messages.</summary>
public enum SubjectEvent
{
	Initialize,
	Message
}
