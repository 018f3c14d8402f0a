/// <summary>
/// What an alternate world (a dungeon, an instance) allows.
/// </summary>
public class AlternateWorldData
{
	/// <summary>Whether the optimizer (PIOS) may be opened there.</summary>
	public bool allowPIOS = true;
}
