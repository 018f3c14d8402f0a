/// <summary>
/// Plain holder for a tool's numeric stat values.
/// </summary>
public class ToolStats
{
	public float fireRate;
	public float reloadTime;
	public float critRate;
	public float accuracy;
	public float damage;
	public float clipSize;

	public float special;

	public float damageRange;
}
