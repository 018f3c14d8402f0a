using LitJson;

/// <summary>
/// A battle outfit kit ("tangible_Kit_BattleOutfit"): changing it needs a working station with the
/// property stationRequirementProperties, unless that is "BattleOutfit" (no station). Its "action"
/// (an Action's Factory "Actions" name) is what using the kit does.
/// </summary>
[FactoryAttribute("Tangibles", "tangible_Kit_BattleOutfit")]
public class KitData : TangibleData
{
	public string stationRequirementProperties = "BattleOutfit";
	public string action;

	public KitData(JsonData data) : base(data)
	{
		string text;
		getString(data, "action", out action);
		if (getString(data, "stationRequirementProperties", out text) && !string.IsNullOrEmpty(text))
			stationRequirementProperties = text;
	}
}
