/// <summary>Why a player was refused something another player holds (PlayerLink.SendLockedMessage).</summary>
public enum LockedMessages : byte
{
	Chest
}
