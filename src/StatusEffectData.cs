using LitJson;

/// <summary>
/// A status effect's data ("type": "statuseffect"): its "behaviour" (the StatusEffect class
/// registered under Factory "StatusEffects"), "lifeTime" in seconds (0: it never runs out),
/// "maxStacks" (default 1), "deactivateSound", and what the behaviour reads from customData.
/// </summary>
[FactoryAttribute("Tangibles", "statuseffect")]
public class StatusEffectData : TangibleData
{
	public string behaviour;
	public float lifeTime;
	public int maxStacks = 1;
	public string deactivateSound = string.Empty;

	public StatusEffectData(JsonData data) : base(data)
	{
		getString(data, "behaviour", out behaviour);
		getFloat(data, "lifeTime", out lifeTime);
		if (!getInt(data, "maxStacks", out maxStacks))
			maxStacks = 1;
		if (!getString(data, "deactivateSound", out deactivateSound))
			deactivateSound = string.Empty;
	}
}
