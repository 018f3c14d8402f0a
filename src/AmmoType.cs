/// <summary>The kinds of ammunition a player carries in the AmmoCache; Count also means "no clip".</summary>
public enum AmmoType : byte
{
	Bullet,
	Canister,
	ECell,
	Rocket,
	Shell,
	Phase,
	Count
}
