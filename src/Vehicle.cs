using UnityEngine;

/// <summary>
/// Something a player rides, driven by its script (Factory "Vehicle", named by its VehicleData:
/// ChickenMech, DefenceMech). Using it mounts the player, using it again gets off; while mounted,
/// PlayerControl hands the controls to UpdateControls: Left and Right drive it, Jump jumps (and
/// flaps in the air), the Swing key or the left mouse button fires, and the rider sits on it.
/// Moving drains its energy (currentEnergyDrain a second); a hard landing hurts it, times
/// fallingDamageModifier.
/// </summary>
[FactoryAttribute("Entities", "8")]
public class Vehicle : Entity
{
	/// <summary>The fall speed a landing takes without harm.</summary>
	public const float SafeLandingSpeed = 25f;

	public PlayerEntity mountedPlayer;
	public ScriptedEntityBehaviour script;
	/// <summary>Drawn behind the vehicle (a mech's far arm).</summary>
	public AnimationEffect backgroundLayer;
	public bool moveLeft, moveRight, jumpAction, fire, foregroundMode = true, directionFlip = true, isMechanical, isPlayerInFront;
	public int currentEnergyDrain, jetPackCharges, maxJetPackCharges, runningFuelCost, jetPackFuelCost;
	public float jumpAccel, jetPackAccel, fallingDamageModifier = 1f, mountedPlayerBounce;
	public Vector2 vehicleAccel;
	private bool started;
	private float drained, fallSpeed;

	/// <summary>settings: a ScriptedEntitySettings with its VehicleData (and, optionally, the script).</summary>
	public Vehicle(object settings)
	{
		ScriptedEntitySettings s = (ScriptedEntitySettings)settings;
		VehicleData d = (VehicleData)s.data;
		data = d;
		script = s.script ?? Factory.Create<ScriptedEntityBehaviour>("Vehicle", d.script) ?? new ScriptedEntityBehaviour();
		script.scriptedEntity = this;
		entityTypeID = EntityType.Vehicle;
		factionID = 1;
		name = d.name;
		size = d.size;
		health = maxHealth = d.maxHealth;
		energy = maxEnergy = d.maxEnergy;
		vehicleAccel = d.vehicleAccel;
		jumpAccel = d.jumpAccel;
		jetPackAccel = d.jetPackAccel;
		maxJetPackCharges = d.maxJetPackCharges;
		runningFuelCost = d.runningFuelCost;
		jetPackFuelCost = d.jetPackFuelCost;
		currentAnim = new Animation(new AnimationSheet(d.sprite, 0, 0, "center"), 0.1f, null, true);
		foreach (AnimationInfo a in d.animations)
			anims[a.name] = new Animation(new AnimationSheet(d.sprite, 0, 0, "center"), a.frameTime, Animation.ToFrom(0, a.frames - 1), a.loop);
	}

	/// <summary>Plays that animation of its data (from the start, when it is not already playing).</summary>
	public void SetAnimation(string name)
	{
		Animation anim;
		if (anims.TryGetValue(name, out anim) && anim != currentAnim)
		{
			anim.flipX = currentAnim.flipX;
			currentAnim = anim;
			currentAnim.rewind();
		}
	}

	/// <summary>The script's init on the first frame; then its update, the energy drain and friction.</summary>
	public override void update()
	{
		if (!started)
		{
			started = true;
			script.init();
		}
		script.update();
		float dt = gc.system != null ? gc.system.tick : Time.deltaTime;
		drained += currentEnergyDrain * dt;
		if (drained >= 1f)
		{
			energy = System.Math.Max(0, energy - (int)drained);
			drained -= (int)drained;
		}
		if (accel.x == 0f)
			vel.x -= vel.x * Mathf.Min(1f, friction * dt);
		if (directionFlip && vel.x != 0f)
			currentAnim.flipX = vel.x < 0f;
		currentAnim.update();
		effects.update();
		fallSpeed = vel.y;
	}

	public override void collideTerrain(TraceResult trace)
	{
		if (trace.collision.y && fallSpeed > SafeLandingSpeed && fallingDamageModifier > 0f)
			receiveDamage(DamageType.Physical, (int)((fallSpeed - SafeLandingSpeed) * fallingDamageModifier), null);
	}

	/// <summary>The rider's controls this frame (PlayerControl, while mounted); the rider sits on it, bobbing while it moves.</summary>
	public virtual void UpdateControls()
	{
		KeyMapper keys = EGame.i.keyMapper;
		moveLeft = keys.IsHeld("Left");
		moveRight = keys.IsHeld("Right");
		jumpAction = keys.IsHeld("Jump");
		fire = (Input.GetMouseButton(0) || keys.IsHeld("Swing")) && !UIManager.IsMouseInUI();
		if (mountedPlayer == null)
			return;
		float bob = vel.x != 0f ? Mathf.Sin(Time.time * mountedPlayerBounce) * 0.05f : 0f;
		mountedPlayer.vel = Vector2.zero;
		mountedPlayer.pos = pos + ((VehicleData)data).pilotOffset + new Vector2(0f, bob);
	}

	/// <summary>Mounts the player, or gets the rider off; its script hears of it first (OnActivated).</summary>
	public override void Activate(PlayerEntity activator)
	{
		if (!started || activator == null || (mountedPlayer != null && mountedPlayer != activator) || (mountedPlayer == null && activator.mounted != null))
			return;
		script.OnActivated(activator);
		if (mountedPlayer != null)
		{
			Dismount();
			return;
		}
		mountedPlayer = activator;
		activator.mounted = this;
		activator.ignorePhysics = true;
		UpdateControls();
	}

	/// <summary>The rider gets off, standing at the vehicle's feet.</summary>
	public void Dismount()
	{
		PlayerEntity rider = mountedPlayer;
		if (rider == null)
			return;
		mountedPlayer = null;
		moveLeft = moveRight = jumpAction = fire = false;
		rider.mounted = null;
		rider.ignorePhysics = false;
		rider.pos = new Vector2(pos.x, pos.y + size.y - rider.size.y);
	}

	public override void receiveDamage(DamageType type, int amount, Entity from, DamageInfo info = DamageInfo.None, bool notify = true)
	{
		if (!ignoreDamage && !_killed)
			script.receiveDamage(type, amount, from);
	}

	public override void kill()
	{
		if (_killed)
			return;
		_killed = true;
		Dismount();
		if (started)
			script.onKill();
	}

	public override void draw()
	{
		if (backgroundLayer != null)
			backgroundLayer.draw(pos.x, pos.y);
		script.draw();
		currentAnim.draw(pos.x, pos.y, color);
		effects.draw(pos.x, pos.y);
	}
}
