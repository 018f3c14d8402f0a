/// <summary>
/// A part fitted to a ComponentBasedTool (one shared instance each, [SingletonSet("ToolComponents",
/// name)]): OnEquipped changes the tool when it is taken in hand (its ComponentPower and sound are
/// set there), OnDamageTarget and OnCollideTerrain follow its shots.
/// </summary>
public class ToolComponent
{
	public float ComponentPower;
	public string ComponentSound;

	/// <summary>The components that can't be fitted with this one.</summary>
	public virtual string[] BlackList
	{
		get { return new string[0]; }
	}

	public virtual string GetName(int rank)
	{
		return GetType().Name;
	}

	public virtual string GetDescription(int rank)
	{
		return string.Empty;
	}

	public virtual void OnEquipped(ToolComponentData data)
	{
	}

	public virtual void OnDamageTarget(ToolComponentData data, nProjectile projectile, Entity target)
	{
	}

	public virtual void OnCollideTerrain(ToolComponentData data, nProjectile projectile, TraceResult result)
	{
	}
}
