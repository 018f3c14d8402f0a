using System.Collections.Generic;

/// <summary>
/// The status effects on an entity. Effects come with a later issue: for now there are none, and
/// onStatusEffectUpdated is raised by whoever changes one.
/// </summary>
public class StatusEffectContainer
{
	private readonly EoSEntity owner;
	private readonly List<object> effects = new List<object>();

	public event OnStatusEffectUpdated onStatusEffectUpdated;

	public StatusEffectContainer(EoSEntity owner)
	{
		this.owner = owner;
	}

	/// <summary>A copy of the list of active effects.</summary>
	public List<object> getAllActiveEffects()
	{
		return new List<object>(effects);
	}

	protected void RaiseUpdated(object effect)
	{
		if (onStatusEffectUpdated != null)
			onStatusEffectUpdated(effect);
	}
}
