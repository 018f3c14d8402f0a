/// <summary>
/// Declares a field a predefined event stage script reads from its stage in the event's data
/// (PredefinedEventStage.GetStringField...): its name, kind, a flag for the event's maker, and
/// what it means. Nothing reads them at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
public class PEStageFieldAttribute : System.Attribute
{
	public string name;
	public PredefinedEventFieldType type;
	public bool flag;
	public string description;

	public PEStageFieldAttribute(string name, PredefinedEventFieldType type, bool flag, string description)
	{
		this.name = name;
		this.type = type;
		this.flag = flag;
		this.description = description;
	}
}
