using System;
using UnityEngine;

/// <summary>
/// A creature: an entity built from its CreatureData and driven by its script (a BaseCreature, or
/// another ScriptedEntityBehaviour registered under Factory "Creatures"). The script is set up in
/// the creature's first frame in a world; after that each frame runs the script, then the
/// creature's animation and effects, and its navigator when it uses one. A creature long far from
/// every player is cleaned up when allowAutoCleanup is set. Handlers of onEntityEvent hear of its murder
/// and its leaving the world.
/// </summary>
[FactoryAttribute("Entities", "5")]
public class Creature : Entity
{
	/// <summary>An auto-cleaned creature goes once no player has been within CleanupRange for CleanupTime seconds.</summary>
	public const float CleanupRange = 100f, CleanupTime = 30f;

	public BaseCreature script;
	public ScriptedEntityBehaviour behaviour;
	public bool allowAutoCleanup = true, allowKnockback = true;
	public CustomData customData = new CustomData();
	public Func<Entity, EntityEvent, object, bool> onEntityEvent;
	private bool started, lastStanding;
	private Timer knockTimer = new Timer(0), lonelyTimer = new Timer(CleanupTime);

	/// <summary>settings: a ScriptedEntitySettings with the CreatureData and, optionally, the script.</summary>
	public Creature(object settings)
	{
		ScriptedEntitySettings s = (ScriptedEntitySettings)settings;
		base.data = s.data;
		CreatureData d = data;
		behaviour = s.script ?? Factory.Create<ScriptedEntityBehaviour>("Creatures", d.script) ?? new BaseCreature();
		behaviour.scriptedEntity = this;
		script = behaviour as BaseCreature;
		entityTypeID = EntityType.Creature;
		factionID = d.factionID;
		name = d.name;
		size = d.size;
		health = maxHealth = d.Health;
		maxVel = new Vector2(d.maxSpeed, 30f);
		nav.maxSpeed = d.maxSpeed;
		ignoreGravity = d.ignoreGravity;
		ignoreTerrain = d.ignoreTerrain;
		foreach (var pair in d.animations)
			anims[pair.Key] = new Animation(pair.Value.sheet, pair.Value.frameTime, pair.Value.frames, pair.Value.loop);
		// A blank frame until its script plays an animation.
		currentAnim = new Animation(new AnimationSheet(d.guid, 0, 0, "center"), 0.1f, null, true);
	}

	public new CreatureData data
	{
		get { return base.data as CreatureData; }
		set { base.data = value; }
	}

	public override void update()
	{
		if (!started)
		{
			// The first frame only sets the script up, so its states start after a physics step.
			started = true;
			lastStanding = standing;
			nav.home = nav.steering.wanderTarget = pos;
			behaviour.init();
			return;
		}
		if (script != null && standing != lastStanding)
			script.BaseCreature_OnStandingStateChange(standing);
		lastStanding = standing;
		behaviour.update();
		if (_killed)
			return;
		if (script != null)
			script.UpdateAnimation();
		else if (currentAnim != null)
			currentAnim.update();
		effects.update();
		if (useNavigator && knockTimer.expired())
			nav.Update(this);
		if (NearPlayer())
			lonelyTimer.reset();
		else if (allowAutoCleanup && lonelyTimer.expired())
			kill();
	}

	private bool NearPlayer()
	{
		foreach (Entity e in currentWorld.entities)
			if (e is PlayerEntity && (e.pos - pos).sqrMagnitude < CleanupRange * CleanupRange)
				return true;
		return false;
	}

	public override void fixedUpdate()
	{
		if (started && script != null)
			script.BaseCreature_FixedUpdate();
	}

	/// <summary>Each physics step's trace goes to the script's states (collideTerrain), hit or not.</summary>
	protected override void afterStep(TraceResult trace)
	{
		if (started && script != null)
			script.FSM.Dispatch("collideTerrain", trace);
	}

	public override void draw()
	{
		if (!visible)
			return;
		behaviour.draw();
		if (currentAnim != null)
			currentAnim.draw(pos.x + offset.x, pos.y + offset.y, color);
		effects.draw(pos.x, pos.y);
	}

	/// <summary>A player used the creature: its script's OnActivated.</summary>
	public override void Activate(PlayerEntity activator)
	{
		if (started)
			behaviour.OnActivated(activator);
	}

	/// <summary>Unless ignoreDamage (or on a client, which the host's hits reach): the attacker is hated by the amount, then the script takes the hit.</summary>
	public override void receiveDamage(DamageType type, int amount, Entity from, DamageInfo info = DamageInfo.None, bool notify = true)
	{
		if (ignoreDamage || _killed || gc.net.IsClient)
			return;
		if (script != null && from != null && from != this && from.factionID != factionID)
			script.AddHate(from, amount);
		behaviour.receiveDamage(type, amount, from);
	}

	public override void murdered(Entity murderer)
	{
		if (onEntityEvent != null)
			onEntityEvent(this, EntityEvent.murdered, murderer);
		if (script != null)
			script.murdered(murderer);
		if (currentWorld != null)
			currentWorld.predefinedEventManager.SendGameEvent((int)pos.x, (int)pos.y, PredefinedEventGameEvents.CreatureDeath, this);
		kill();
	}

	/// <summary>Once: the script's onKill, then the kill event; the creature leaves its world.</summary>
	public override void kill()
	{
		if (_killed)
			return;
		_killed = true;
		if (started)
			behaviour.onKill();
		if (onEntityEvent != null)
			onEntityEvent(this, EntityEvent.kill, null);
	}

	/// <summary>A push (unless allowKnockback is off); the navigator lets it be for time seconds.</summary>
	public void Knockback(float time, Vector2 force)
	{
		if (!allowKnockback)
			return;
		vel += force;
		knockTimer.set(time);
	}
}
