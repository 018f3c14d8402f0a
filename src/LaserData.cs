using LitJson;

/// <summary>A laser beam's look ("type": "laser"): its "width".</summary>
[FactoryAttribute("Tangibles", "laser")]
public class LaserData : TangibleData
{
	public float width = 0.2f;

	public LaserData(JsonData data) : base(data)
	{
		if (!getFloat(data, "width", out width))
			width = 0.2f;
	}
}
