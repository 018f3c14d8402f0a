using LitJson;

/// <summary>A refined material (the MatterRecombiner merges stacks of one).</summary>
[Factory("Tangibles", "refined")]
public class RefinedData : TangibleData
{
	public RefinedData(JsonData data) : base(data)
	{
	}
}
