using LitJson;

/// <summary>
/// A rift ("type": "rift"): its behaviour ("behaviour", Factory "Rifts"), how long it stays open
/// ("maxLifetime" seconds), the reach of its area ("range") and its behaviour's settings
/// (customData). A world file opens one: "rifts": [ { "guid", "x", "y" } ].
/// </summary>
[FactoryAttribute("Tangibles", "rift")]
public class RiftData : TangibleData
{
	public string behaviour;
	public float maxLifetime;
	public float range;

	public RiftData(JsonData data) : base(data)
	{
		getString(data, "behaviour", out behaviour);
		getFloat(data, "maxLifetime", out maxLifetime);
		if (!getFloat(data, "range", out range))
			range = 30f;
	}
}
