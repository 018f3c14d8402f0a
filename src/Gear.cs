/// <summary>
/// The player's worn gear, one place for each of SlotInfo.gearSlots in that order (index by
/// GearSlot): the base outfit at 0 (needed for the jetpack), helmet, chest, legs, their visual
/// copies, the pet and the four kits.
/// </summary>
public class Gear : Sack
{
	public Gear() : base(SlotInfo.gearSlots.Length)
	{
	}
}
