using LitJson;

/// <summary>
/// A predefined event ("type": "predefinedevent"): the box it covers ("width", "height" tiles),
/// the condition line the tracker shows ("conditional") and its "stages" in order (see
/// PredefinedEventStage). A world file places it: "events": [ { "guid", "x", "y" } ].
/// </summary>
[FactoryAttribute("Tangibles", "predefinedevent")]
public class PredefinedEventData : TangibleData
{
	public int width;
	public int height;
	public string conditional;
	public PredefinedEventStage[] stages;

	public PredefinedEventData(JsonData data) : base(data)
	{
		getInt(data, "width", out width);
		getInt(data, "height", out height);
		if (!getString(data, "conditional", out conditional))
			conditional = string.Empty;
		JsonData list = data.Keys.Contains("stages") ? data["stages"] : null;
		stages = new PredefinedEventStage[list != null && list.IsArray ? list.Count : 0];
		for (int i = 0; i < stages.Length; i++)
			stages[i] = new PredefinedEventStage(list[i]);
	}
}
