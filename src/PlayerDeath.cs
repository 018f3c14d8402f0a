/// <summary>A player's state of dying: Downed when health ran out (Incapped: unable to act), and the time since.</summary>
public class PlayerDeath
{
	public bool Downed, Incapped;
	public Timer timer = new Timer(0);
}
