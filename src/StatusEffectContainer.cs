using System.Collections.Generic;

/// <summary>
/// The status effects on an entity. Applying an effect already there adds a stack (up to the data's
/// maxStacks) or renews it; each frame the effects run and those run out are removed. Every change
/// raises onStatusEffectUpdated (the local player's UI shows it).
/// </summary>
public class StatusEffectContainer
{
	private readonly EoSEntity owner;
	private readonly List<StatusEffect> effects = new List<StatusEffect>();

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

	/// <summary>Puts the effect of that data GUID on the owner; null when there is no such effect.</summary>
	public StatusEffect AddEffect(string effectGUID, Entity applier)
	{
		StatusEffect effect = effects.Find(e => e.data.guid == effectGUID);
		if (effect != null)
		{
			if (effect.Stacks < effect.data.maxStacks)
				effect.AddStack();
			effect.Reapply(applier);
			return effect;
		}
		effect = StatusEffect.Create(effectGUID, owner, applier);
		if (effect == null)
			return null;
		effect.setup(applier);
		foreach (StatusEffect other in effects.ToArray())
			other.OnOwnerReceiveEffect(effect);
		effects.Add(effect);
		effect.Ready(owner);
		FireEvent(StatusEffectUpdateEvent.Added, effect);
		return effect;
	}

	/// <summary>Puts an effect read from a save (StatusEffect.Load) back on the owner.</summary>
	public void AddLoaded(StatusEffect effect)
	{
		effects.Add(effect);
		effect.Ready(owner);
		FireEvent(StatusEffectUpdateEvent.Added, effect);
	}

	public void RemoveEffect(StatusEffect effect, bool silent)
	{
		if (!effects.Remove(effect))
			return;
		effect.Removed();
		foreach (StatusEffect other in effects.ToArray())
			other.OnOwnerRemoveEffect(effect);
		if (!silent)
			FireEvent(StatusEffectUpdateEvent.Removed, effect);
	}

	/// <summary>Runs each effect for a frame.</summary>
	public void Update()
	{
		foreach (StatusEffect effect in effects.ToArray())
			effect.Update();
	}

	public void FireEvent(StatusEffectUpdateEvent evt, StatusEffect effect)
	{
		if (onStatusEffectUpdated != null)
			onStatusEffectUpdated(effect);
	}
}
