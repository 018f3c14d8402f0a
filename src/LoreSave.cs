using System.Collections.Generic;

/// <summary>The pages of one lore book a player has unlocked.</summary>
public class LoreSave
{
	public string guid;
	public List<byte> pages = new List<byte>();
}
