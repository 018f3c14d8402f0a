using LitJson;

/// <summary>
/// A battle outfit kit ("tangible_Kit_BattleOutfit"): changing it needs a working station with the
/// property stationRequirementProperties, unless that is "BattleOutfit" (no station).
/// </summary>
[FactoryAttribute("Tangibles", "tangible_Kit_BattleOutfit")]
public class KitData : TangibleData
{
	public string stationRequirementProperties = "BattleOutfit";

	public KitData(JsonData data) : base(data)
	{
		string text;
		if (getString(data, "stationRequirementProperties", out text) && !string.IsNullOrEmpty(text))
			stationRequirementProperties = text;
	}
}
