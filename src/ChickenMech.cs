/*
 * A vehicle behaviour for a walking mech with jumping, charge-limited jetpack flight, movement
 * sounds and an optional mining-turret laser. init copies stats from VehicleData and builds the
 * turret only when a turret sprite is configured. Each update aims and fires the turret first,
 * then applies movement input, jetpack state and charges, energy drain, animation and sounds.
 * OnActivated starts or stops the looping run sound, whose base pitch and volume update scales by
 * speed. FireWeapon raycasts the beam against tiles to shorten it, damages creatures along it for
 * the local pilot, and keeps a single laser visual.
 */
using System.Collections.Generic;
using UnityEngine;

[FactoryAttribute("Vehicle", "ChickenMech")]
public class ChickenMech : ScriptedEntityBehaviour
{
	/// <summary>
	/// Set by a jump press while airborne; cleared when jump is released or the charges run out.
	/// </summary>
	bool jetPackOn;
	/// <summary>
	/// Each expiry adds or spends one jetpack charge.
	/// </summary>
	Timer jetPackTimer = new Timer(0.1f);
	Timer startSoundTimer = new Timer(3d);
	float playerYOffset;
	bool wasPressed;
	/// <summary>
	/// Updated every frame the vehicle stands; a gap of more than 0.5 s plays the landing sound.
	/// </summary>
	double lastStandingTime = 0f;
	VehicleData vData;
	bool playedFootstep = false;
	/// <summary>
	/// True while the extra 30 gravity is applied on the ground.
	/// </summary>
	bool gravitySlopeModified = false;

	SoundInstance jetPackSound;
	SoundInstance runSound;

	float runSoundPitch;
	float runSoundVolume;

	// Mining laser
	AnimationEffect miningTurret;
	float pivotX;

	Vector2 turretPos = Vector2.zero;
	Vector2 turretPosFlipped = Vector2.zero;

	int baseDamage;
	ToolPickData laserPickData;

	Timer fireTimer = new Timer(0.1);
	Laser laser;
	float beamLength = 12f;
	/// <summary>
	/// Configured beam length; beamLength is reset to it each frame and then shortened to the hit
	/// distance.
	/// </summary>
	float maxBeamLength = 12f;
	bool hit = false;
	/// <summary>
	/// Receives the tile hit by the beam raycast.
	/// </summary>
	Point tile = new Point();

	public override void init()
	{
		Vehicle vehicle = scriptedEntity as Vehicle;
		vehicle.isMechanical = false;
		vehicle.isPlayerInFront = false;
		vehicle.mountedPlayerBounce = 15.151515f;
		vehicle.jetPackCharges = vehicle.maxJetPackCharges;
		vehicle.fallingDamageModifier = 1f;
		vData = ((VehicleData)vehicle.data);
		scriptedEntity.friction = vData.vehicleFriction;
		scriptedEntity.maxVel = vData.vehicleMaxVel;
		scriptedEntity.maxHealth = vData.maxHealth;
		scriptedEntity.maxEnergy = vData.maxEnergy;
		playerYOffset = vData.pilotOffset.y;
		scriptedEntity.gravityFactor = vData.gravityFactor;

		string miningTurretSprite = vData.GetCustomString("miningTurretSprite");
		// Without a turret sprite there is no turret, and update never calls FireWeapon.
		if (miningTurretSprite != string.Empty) {
			miningTurret = new AnimationEffect(1f, 2.5f, miningTurretSprite, 64, 32, 0f, new int[1], true);
			pivotX = vData.GetCustomFloat("pivotX");
			miningTurret.pivot = new Vector2(pivotX, 0f);
			scriptedEntity.effects.addEffect(EffectDepth.Last, miningTurret);
			turretPos = vData.GetCustomVector2("turretPos");
			turretPosFlipped = vData.GetCustomVector2("turretPosFlipped");
			beamLength = vData.GetCustomFloat("beamLength");
			// A beam length of 0 falls back to 12, and a missing pick name falls back to
			// "MiningChicken".
			if (beamLength == 0f) {
				beamLength = 12f;
			}
			maxBeamLength = beamLength;
			string pickType = vData.GetCustomString("pick");
			if (pickType == string.Empty) {
				pickType = "MiningChicken";
			}
			laserPickData = EGame.i.getDatabase().getTangible<ToolPickData>(pickType);
			vehicle.nearEntityRange = 5f;
		}
	}

	public override void update()
	{
		Vehicle vehicle = scriptedEntity as Vehicle;
		string newAnimation = "stand";

		if (miningTurret != null) {
			FireWeapon(vehicle);
		}

		scriptedEntity.accel.x = 0f;
		scriptedEntity.accel.y = 0f;

		// With no energy, input is ignored and no horizontal stop is applied.
		if (vehicle.energy > 0) {
			if (vehicle.mountedPlayer != null) {
				if (vehicle.moveLeft) {
					scriptedEntity.accel.x -= vehicle.vehicleAccel.x;
				}
				if (vehicle.moveRight) {
					scriptedEntity.accel.x += vehicle.vehicleAccel.x;
				}
			}
			// Horizontal speed is zeroed with no input and no vertical speed, or when input
			// opposes motion. Example: vel.x 3 while pressing left zeroes vel.x at once.
			if ((scriptedEntity.accel.x == 0f && scriptedEntity.vel.y == 0f) || (scriptedEntity.accel.x > 0f && scriptedEntity.vel.x < 0f)
				|| (scriptedEntity.accel.x < 0f && scriptedEntity.vel.x > 0f)) {
				scriptedEntity.vel.x = 0f;
			}
		}

		// Releasing jump ends flight.
		if (!vehicle.jumpAction && wasPressed) {
			jetPackOn = false;
		}

		// Standing without flying adds 30 to the gravity factor once; leaving the ground or flying
		// restores the data value.
		if (!gravitySlopeModified && vehicle.standing && !jetPackOn) {
			vehicle.gravityFactor += 30f;
			gravitySlopeModified = true;
		}

		if (gravitySlopeModified) {
			if (!vehicle.standing || jetPackOn) {
				vehicle.gravityFactor = vData.gravityFactor;
				gravitySlopeModified = false;
			}
		}
		
		// This reacts only on the frame the press begins, with charges non-zero. On the ground it
		// subtracts jumpAccel from vel.y, and in the air it starts the jetpack.
		if (vehicle.jumpAction && !wasPressed && vehicle.jetPackCharges != 0) {
			if (gravitySlopeModified) {
				vehicle.gravityFactor = vData.gravityFactor;
				gravitySlopeModified = false;
			}
			if (vehicle.standing) {
				scriptedEntity.vel.y -= vehicle.jumpAccel;
				if (vData.jumpSound != string.Empty) {
					gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.jumpSound), scriptedEntity.pos);
				}
			} else {
				jetPackOn = true;
			}
		}
		if (jetPackOn && vehicle.jetPackCharges == 0) {
			jetPackOn = false;
		}
		wasPressed = vehicle.jumpAction;
		// Drain is rebuilt every frame: the running cost while moving horizontally plus the
		// jetpack cost while flying.
		vehicle.currentEnergyDrain = 0;
		if (scriptedEntity.vel.x != 0f) {
			vehicle.currentEnergyDrain += vehicle.runningFuelCost;
		}

		if (jetPackOn && vehicle.jetPackCharges > 0) {
			scriptedEntity.accel.y -= vehicle.jetPackAccel;
			vehicle.currentEnergyDrain += vehicle.jetPackFuelCost;
		}

		// Every 0.1 s, standing regains a charge up to the maximum and flying spends one. With a
		// maximum of 0 the timer is set with 300.
		if (jetPackTimer.expired())
		{
			jetPackTimer.reset();
			if (vehicle.standing && vehicle.jetPackCharges < vehicle.maxJetPackCharges)
			{
				vehicle.jetPackCharges++;
			}
			if (jetPackOn && vehicle.jetPackCharges > 0)
			{
				vehicle.jetPackCharges--;
			}
			if (vehicle.maxJetPackCharges == 0)
			{
				jetPackTimer.set(300d);
			}
		}

		// Animation priority is flap, then jump, then run, then stand.
		if (vehicle.vel.x != 0f)
		{
			newAnimation = "run";
		}
		if (!vehicle.standing)
		{
			newAnimation = "jump";
		}
		if (jetPackOn)
		{
			newAnimation = "flap";
			if (jetPackSound == null) {
				jetPackSound = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.jetPackSound), scriptedEntity.pos);
			} else {
				jetPackSound.Position = vehicle.pos;
			}
		} else if (jetPackSound != null) {
			jetPackSound.Stop();
			jetPackSound = null;
		}

		// Idle gives 0.75 pitch and half volume; moving scales both by 1 plus the speed ratio, so
		// half of max speed gives 1.5 times each.
		if (runSound != null) {
			runSound.Position = scriptedEntity.pos;
			if (scriptedEntity.vel.x == 0f) {
				runSound.Pitch = runSoundPitch * 0.75f;
				runSound.Volume = runSoundVolume * 0.5f;
			} else {
				float speedRatio = Mathf.Abs(scriptedEntity.vel.x / scriptedEntity.maxVel.x);
				runSound.Pitch = runSoundPitch + runSoundPitch * speedRatio;
				runSound.Volume = runSoundVolume + runSoundVolume * speedRatio;
			}
		}

		// The facing is kept across SetAnimation.
		bool flip = vehicle.currentAnim.flipX;
		vehicle.SetAnimation(newAnimation);
		vehicle.currentAnim.flipX = flip;

		if (vehicle.standing) {
			if (gc.system.Time - lastStandingTime > 0.5 && vData.landSound != string.Empty) {
				gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.landSound), scriptedEntity.pos);
			}
			lastStandingTime = gc.system.Time;

			// One footstep per pass through frame 3 or 7 while moving; the flag resets on any
			// other frame.
			if (vehicle.currentAnim.frame == 3 || vehicle.currentAnim.frame == 7) {
				if (!playedFootstep && scriptedEntity.vel != Vector2.zero) {
					playedFootstep = true;
					gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("footstep_metal"), scriptedEntity.pos);
				}
			} else {
				playedFootstep = false;
			}
		}
	}

	public override void onKill()
	{
		if (vData.deathSound != string.Empty) {
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.deathSound), scriptedEntity.pos);
		}
		if (runSound != null) {
			runSound.Stop();
		}
		if (jetPackSound != null) {
			jetPackSound.Stop();
		}
		if (laser != null) {
			Laser.Remove(laser);
		}
		base.onKill();
	}

	public override void receiveDamage(DamageType damageType, int amount, Entity from)
	{
		// Next(0, 4) < 1 holds only for 0, so the sound plays with a chance of 1 in 4.
		if (vData.impactSound != string.Empty && scriptedEntity.random.Next(0, 4) < 1) {
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.impactSound), scriptedEntity.pos);
		}
		base.receiveDamage(damageType, amount, from);
	}

	public override void OnActivated(PlayerEntity activator)
	{
		Vehicle vehicle = (Vehicle)scriptedEntity;
		// With a player mounted, activation stops the run loop and plays the end sound; otherwise
		// it starts the loop, records its base pitch and volume, and plays the start sound.
		if (vehicle.mountedPlayer != null) {
			if (runSound != null) {
				runSound.Stop();
				runSound = null;
			}
			if (vData.endSound != string.Empty) {
				gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.endSound), scriptedEntity.pos);
			}
		} else {
			if (runSound == null && vData.loopSound != string.Empty) {
				runSound = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(vData.loopSound), scriptedEntity.pos);
				runSound.loop = true;
				runSoundPitch = runSound.Pitch;
				runSoundVolume = runSound.Volume;
			}
			if (vData.startSound != string.Empty) {
				gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(((VehicleData)vehicle.data).startSound), scriptedEntity.pos);
			}
		}
	}

	// Weapon
	void FireWeapon(Vehicle vehicle)
	{
		// Read from data on the first call; a data damage of 0 is read again on every call.
		if (baseDamage == 0) {
			baseDamage = ((VehicleData)vehicle.data).damage;
		}

		if (vehicle.currentAnim.flipX) {
			miningTurret.pos = turretPosFlipped;
		} else {
			miningTurret.pos = turretPos;
		}

		if (vehicle.mountedPlayer == null) {
			if (laser != null) {
				laser.SetVisible(false);
			}
			return;
		}

		var world = vehicle.mountedPlayer.EOSWorld;
		if (world == null) {
			return;
		}

		// Worlds that disallow tile removal get no aiming or firing.
		if (!world.allowTileRemove) {
			return;
		}

		// The aim runs from the turret toward the pilot's target position, and the turret angle is
		// set in degrees.
		Vector2 toMouse = (vehicle.mountedPlayer.GetTargetPosition() - (scriptedEntity.pos + miningTurret.pos)).normalized;
		miningTurret.angle = Mathf.Atan2(toMouse.y, toMouse.x) * Mathf.Rad2Deg;
		beamLength = maxBeamLength;

		// The beam starts 0.9 units along the aim from the turret.
		Vector2 from = vehicle.pos + miningTurret.pos + toMouse * 0.9f;
		Vector2 worldVector = toMouse * beamLength;
		float newBeamLength;

		// A hit shortens the beam to the returned distance.
		hit = world.collisionMap.raycastTest(from.x, from.y, worldVector.x, worldVector.y,
		                                           true, world.IsLaserWeaponBlocked, out newBeamLength, out tile);
		if (hit) {
			beamLength = newBeamLength;
			worldVector = toMouse * beamLength;
		}

		// Only for the local pilot, every 0.1 s while fire is held. Up to 10 entities are checked,
		// stopping at the first null. Only creatures outside faction 1 are damaged, with base 20
		// giving 10 to 29 fire damage.
		if (vehicle.fire && fireTimer.expired() && vehicle.mountedPlayer == EGame.i.getLocalPlayer()) {
			fireTimer.reset();
			Entity[] entities = new Entity[10];
			vehicle.mountedPlayer.EOSWorld.raycastEntities(from.x, from.y, worldVector.x, worldVector.y, vehicle, ref entities);
			foreach (Entity entity in entities)
			{
				if(entity == null)
					break;
				if (entity.entityTypeID != EntityType.Creature)
					continue;
				if (entity.factionID == 1)
					continue;
				Creature creature = (Creature)entity;
				int damage = baseDamage/2 + vehicle.random.Next(0, baseDamage);
				creature.receiveDamage(DamageType.Fire, damage, vehicle.mountedPlayer, DamageInfo.None, true);
			}
		}

		// worldVector is reused as the beam's end point.
		worldVector = from + toMouse * beamLength;
		if (vehicle.mountedPlayer != null) {
			// The laser is created once and shown only while firing in foreground mode.
			if (laser == null) {
				laser = vehicle.mountedPlayer.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>("mineLaser"));
			}
			if (laser != null) {
				laser.SetPosition(from.x, from.y, worldVector.x, worldVector.y);
				laser.SetEndHit(hit);
				laser.SetVisible(vehicle.fire && vehicle.foregroundMode);
			}
		}
	}

	/// <summary>
	/// Both facings get the same position.
	/// </summary>
	public void SetTurret(Vector2 newPos) {
		turretPos = newPos;
		turretPosFlipped = newPos;
	}
}
