/*
 * Chest placeable data built from JSON, adding a visible slot count that defaults to 32.
 */
using LitJson;

[FactoryAttribute("Tangibles", "chest")]
public class ChestData : PlaceableData
{
	public int slots = 32;

	public ChestData(JsonData data) : base(data)
	{
		if (!getInt(data, "slots", out slots)) {
			slots = 32;
		}
		needUpdate = true;
	}
}
