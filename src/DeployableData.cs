using LitJson;

/// <summary>What a projectile deploys where it hits ("type": "deployable"): the creature of "creature".</summary>
[FactoryAttribute("Tangibles", "deployable")]
public class DeployableData : TangibleData
{
	public string creature;

	public DeployableData(JsonData data) : base(data)
	{
		getString(data, "creature", out creature);
	}
}
