using LitJson;

/// <summary>
/// A stage of a predefined event's data: { "script": NAME, FIELD: value... }. Its script
/// (Factory "PredefinedEvents") reads the other keys as its fields; a missing field reads as
/// empty or 0.
/// </summary>
public class PredefinedEventStage
{
	public string script;
	private readonly JsonData fields;

	public PredefinedEventStage(JsonData fields)
	{
		this.fields = fields;
		TangibleData.getString(fields, "script", out script);
	}

	public string GetStringField(string name)
	{
		string value;
		return TangibleData.getString(fields, name, out value) && value != null ? value : string.Empty;
	}

	public int GetIntField(string name)
	{
		int value;
		TangibleData.getInt(fields, name, out value);
		return value;
	}

	public float GetFloatField(string name)
	{
		float value;
		TangibleData.getFloat(fields, name, out value);
		return value;
	}
}
