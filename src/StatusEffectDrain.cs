/// <summary>
/// A status effect ("behaviour": "Drain") that each second takes customData "health" off its
/// owner's health and "energy" off its energy, times its stacks.
/// </summary>
[FactoryAttribute("StatusEffects", "Drain")]
public class StatusEffectDrain : StatusEffect
{
	private Timer tick = new Timer(1);

	protected override void OnUpdate()
	{
		if (!tick.expired())
			return;
		tick.reset();
		int health = (int)data.customData.getFloat("health", 0) * Stacks;
		int energy = (int)data.customData.getFloat("energy", 0) * Stacks;
		if (health > 0)
			owner.receiveDamage(DamageType.Energy, health, null);
		if (energy > 0)
			owner.drainEnergy(energy, null);
	}
}
