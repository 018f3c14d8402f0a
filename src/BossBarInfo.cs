/// <summary>The boss health bar; an empty one (no name) hides the bar.</summary>
public class BossBarInfo
{
	public string name;
	public int currentHealth;
	public int maxHealth;
}
