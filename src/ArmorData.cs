using LitJson;

/// <summary>
/// A piece of worn gear ("tangible_gear_armor", "tangible_gear_head"): the gear slot it goes in
/// ("gearSlot", a GearSlot name; helmets default to Helmet, the rest to Base_Outfit).
/// </summary>
[FactoryAttribute("Tangibles", "tangible_gear_armor")]
[FactoryAttribute("Tangibles", "tangible_gear_head")]
public class ArmorData : TangibleData
{
	public GearSlot gearSlot;

	public ArmorData(JsonData data) : base(data)
	{
		if (!getEnum<GearSlot>(data, "gearSlot", out gearSlot))
			gearSlot = type == "tangible_gear_head" ? GearSlot.Helmet : GearSlot.Base_Outfit;
	}
}
