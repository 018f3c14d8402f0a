/// <summary>
/// The research categories, in the order StatsUIAPI shows them; Special is kept off the research
/// panel. Count is the number of categories (and "none").
/// </summary>
public enum KnowledgeCategory : byte
{
	BaseConstruction,
	Consumables,
	Utilities,
	FighterArmor,
	ExplorerArmor,
	BuilderArmor,
	PhaseWeapons,
	ProjectileWeapons,
	EnergyWeapons,
	MeleeWeapons,
	Companions,
	Transportation,
	Research,
	Special,
	Count
}
