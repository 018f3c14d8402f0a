/// <summary>
/// The script of a scripted entity (creature, NPC, holopet, vehicle): the entity calls init once it
/// is in its world, update and draw each frame, receiveDamage when hit, OnActivated when a player
/// uses it and onKill when it dies.
/// </summary>
public class ScriptedEntityBehaviour
{
	public Entity scriptedEntity;

	public virtual void init() { }
	public virtual void update() { }
	public virtual void draw() { }
	public virtual void onKill() { }
	public virtual void OnActivated(PlayerEntity activator) { }

	/// <summary>Takes the damage off the entity's health (the entity's own rules).</summary>
	public virtual void receiveDamage(DamageType damageType, int amount, Entity from)
	{
		if (scriptedEntity != null)
			scriptedEntity._receiveDamage(damageType, amount, from);
	}
}
