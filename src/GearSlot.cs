/// <summary>
/// Index of a gear slot in the player's Gear, in the order of SlotInfo.gearSlots: the base outfit
/// (the back slot, which also carries the jetpack) is 0, the four visual copies 4 to 7, the pet 8
/// and the four kits 9 to 12.
/// </summary>
public enum GearSlot
{
	Base_Outfit = 0,
	Helmet = 1,
	Chest = 2,
	Legs = 3,
	Base_Outfit_Visual = 4,
	Helmet_Visual = 5,
	Chest_Visual = 6,
	Legs_Visual = 7,
	Pet = 8,
	Kit1 = 9,
	Kit2 = 10,
	Kit3 = 11,
	Kit4 = 12
}
