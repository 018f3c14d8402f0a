using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A moving entity. Each frame its world calls update, fixedUpdate, then physicsStep with the
/// frame's tick: gravity (+y is down), the maxVel clamp, then movement along x and then along y
/// against the world's tiles. Solid tiles block from every side; platforms only an entity coming
/// down onto them from above (one already below a platform's top, e.g. nudged down to drop
/// through, falls on). standing is true while resting on ground.
/// </summary>
public class Entity : EoSEntity
{
	/// <summary>Downward acceleration, in tiles per second squared.</summary>
	public static float Gravity = 60f;

	/// <summary>The older names of the entity type ids (EntityType): a player, a creature ("screep").</summary>
	public static class eEntityID
	{
		public const byte PLAYER = EntityType.Player, SCREEP = EntityType.Creature;
	}

	/// <summary>Distance kept from a tile edge when testing which tiles a box touches.</summary>
	private const float Skin = 0.001f;

	/// <summary>The longest step taken in one go, in seconds.</summary>
	private const float MaxStep = 0.1f;

	public Vector2 vel;
	public Vector2 accel;
	public Vector2 maxVel = new Vector2(10f, 30f);
	public float gravityFactor = 1f;
	public bool standing;
	public bool ignorePhysics;
	public bool ignoreTerrain;
	public bool ignoreGravity;
	public bool ignorePlatforms;
	public bool flip;
	public int health = 100;
	/// <summary>The energy a player or a vehicle runs on (what drainEnergy takes), and its cap.</summary>
	public int energy, maxEnergy;
	/// <summary>How fast sideways speed fades, a second, when a vehicle isn't driven.</summary>
	public float friction;
	public System.Random random = new System.Random();
	public int maxHealth = 100;
	/// <summary>Set by kill: the world drops the entity at the end of its update.</summary>
	public bool _killed;

	public EdgeDynamicWorld currentWorld;

	// Scripted entities (creatures, projectiles, pawns): their data, how they are drawn and hit.
	public TangibleData data;
	/// <summary>Where the sprite is drawn from pos.</summary>
	public Vector2 offset;
	/// <summary>The maxVel a slow saved, to be put back (zero: not slowed; SlowTower).</summary>
	public Vector2 oldMaxVel;
	public Animation currentAnim;
	public Dictionary<string, Animation> anims = new Dictionary<string, Animation>();
	public EffectList effects = new EffectList();
	public bool ignoreDamage, useNavigator, continuousCollision, useBossHealthBar, visible = true;
	/// <summary>A blocked axis's speed flips and scales by bounciness when faster than minBounceVelocity.</summary>
	public float bounciness, minBounceVelocity;
	/// <summary>How far around its box an entity meets others (nearEntities, contact).</summary>
	public float nearEntityRange = 2f;
	/// <summary>The others UpdateNearEntities found, ended by a null.</summary>
	public Entity[] nearEntities = new Entity[64];
	public CollisionType mask, checkAgainst, placeableCollides;
	public Collides collides;
	public Color color = Color.white;
	/// <summary>The last physics step's terrain contact.</summary>
	private TraceResult trace = new TraceResult();

	/// <summary>The same world as currentWorld.</summary>
	public EdgeDynamicWorld EOSWorld
	{
		get { return currentWorld; }
		set { currentWorld = value; }
	}

	public Entity()
	{
	}

	/// <summary>Fills nearEntities with the living others whose box is within nearEntityRange of its own.</summary>
	public void UpdateNearEntities()
	{
		float r = nearEntityRange;
		int n = 0;
		foreach (Entity e in currentWorld.entities)
			if (n < nearEntities.Length - 1 && e != this && !e._killed && e.Left < Right + r && Left - r < e.Right && e.Top < Bottom + r && Top - r < e.Bottom)
				nearEntities[n++] = e;
		nearEntities[n] = null;
	}

	/// <summary>Once a frame, before the physics step.</summary>
	public virtual void update()
	{
	}

	/// <summary>Once a frame after update, before the physics step (which the world runs itself).</summary>
	public virtual void fixedUpdate()
	{
	}

	/// <summary>In the world's draw pass (images draw nothing).</summary>
	public virtual void draw()
	{
	}

	/// <summary>Takes the entity out of its world at the end of the world's update.</summary>
	public virtual void kill()
	{
		_killed = true;
	}

	/// <summary>The physics step hit a tile (trace.collision tells the axes, trace.tile the tile).</summary>
	public virtual void collideTerrain(TraceResult trace)
	{
	}

	/// <summary>After each physics step: collideTerrain when a tile was hit.</summary>
	protected virtual void afterStep(TraceResult trace)
	{
		if (trace.collision.x || trace.collision.y)
			collideTerrain(trace);
	}

	/// <summary>Damage unless ignoreDamage or dead; a client's copies take none (the host's hits reach them).</summary>
	public override void receiveDamage(DamageType type, int amount, Entity from, DamageInfo info = DamageInfo.None, bool notify = true)
	{
		if (!ignoreDamage && !_killed && !gc.net.IsClient)
			_receiveDamage(type, amount, from);
	}

	/// <summary>Takes amount off health; at 0 the entity is murdered by from.</summary>
	public virtual void _receiveDamage(DamageType type, int amount, Entity from)
	{
		if (_killed || amount <= 0)
			return;
		health = Math.Max(0, health - amount);
		if (health == 0)
			murdered(from);
	}

	/// <summary>Health ran out: the entity dies.</summary>
	public virtual void murdered(Entity murderer)
	{
		kill();
	}

	public override void receiveHeal(int amount, Entity from)
	{
		if (!_killed && amount > 0)
			health = Math.Min(maxHealth, health + amount);
	}

	public override bool IsTargetable()
	{
		return !_killed && currentWorld != null;
	}

	/// <summary>
	/// Moves the entity by dt seconds. ignorePhysics skips the step; ignoreTerrain moves freely.
	/// </summary>
	public void physicsStep(float dt)
	{
		last = pos;
		if (ignorePhysics || dt <= 0f)
			return;
		while (dt > 0f)
		{
			float step = Math.Min(dt, MaxStep);
			dt -= step;
			trace.collision = new TraceResult.Axes();
			Step(step);
			trace.pos = pos;
			afterStep(trace);
		}
	}

	private void Step(float dt)
	{
		vel += accel * dt;
		if (!ignoreGravity)
			vel.y += Gravity * gravityFactor * dt;
		vel.x = Mathf.Clamp(vel.x, -Math.Abs(maxVel.x), Math.Abs(maxVel.x));
		vel.y = Mathf.Clamp(vel.y, -Math.Abs(maxVel.y), Math.Abs(maxVel.y));
		if (ignoreTerrain || currentWorld == null)
		{
			pos += vel * dt;
			standing = false;
			return;
		}
		MoveX(vel.x * dt);
		standing = MoveY(vel.y * dt);
	}

	private static int FloorI(float f)
	{
		return (int)Math.Floor(f);
	}

	/// <summary>Solid tiles and the sides and bottom of the world block; the sky is open.</summary>
	private bool SolidAt(int x, int y)
	{
		if (x < 0 || x >= currentWorld.width || y >= currentWorld.height)
			return true;
		if (y < 0)
			return false;
		return TileRules.IsSolid(currentWorld.GetForeground(x, y)) || PlaceableAt(x, y);
	}

	/// <summary>With placeableCollides set (projectiles), a placeable that stops shots (IsLaserWeaponBlocked) blocks too.</summary>
	private bool PlaceableAt(int x, int y)
	{
		return placeableCollides != CollisionType.None && currentWorld.placeableLayer.GetPlaceable(x, y) != null && currentWorld.IsLaserWeaponBlocked(true, x, y);
	}

	/// <summary>What stops a fall onto row y: solid tiles, or platforms unless ignorePlatforms.</summary>
	private bool FloorAt(int x, int y)
	{
		if (SolidAt(x, y))
			return true;
		if (y < 0 || ignorePlatforms)
			return false;
		return TileRules.IsPlatform(currentWorld.GetForeground(x, y));
	}

	private void MoveX(float dx)
	{
		if (dx == 0f)
			return;
		int rowTop = FloorI(pos.y + Skin);
		int rowBottom = FloorI(pos.y + size.y - Skin);
		float half = size.x / 2f;
		if (dx > 0f)
		{
			float right = pos.x + half;
			int to = FloorI(right + dx - Skin);
			for (int c = FloorI(right - Skin) + 1; c <= to; c++)
			{
				for (int r = rowTop; r <= rowBottom; r++)
				{
					if (SolidAt(c, r))
					{
						pos.x = c - half;
						vel.x = Hit(c, r, vel.x, true);
						return;
					}
				}
			}
		}
		else
		{
			float left = pos.x - half;
			int to = FloorI(left + dx + Skin);
			for (int c = FloorI(left + Skin) - 1; c >= to; c--)
			{
				for (int r = rowTop; r <= rowBottom; r++)
				{
					if (SolidAt(c, r))
					{
						pos.x = c + 1 + half;
						vel.x = Hit(c, r, vel.x, true);
						return;
					}
				}
			}
		}
		pos.x += dx;
	}

	/// <summary>Returns true when the entity comes to rest on ground.</summary>
	private bool MoveY(float dy)
	{
		float half = size.x / 2f;
		int colLeft = FloorI(pos.x - half + Skin);
		int colRight = FloorI(pos.x + half - Skin);
		if (dy >= 0f)
		{
			// Rows from the first one below the feet down to where the feet end up; a box resting
			// exactly on a row also tests that row, so it keeps standing with no fall at all.
			float bottom = pos.y + size.y;
			int to = FloorI(bottom + dy + Skin);
			for (int r = FloorI(bottom - Skin) + 1; r <= to; r++)
			{
				for (int c = colLeft; c <= colRight; c++)
				{
					if (FloorAt(c, r))
					{
						SetBottom(r);
						vel.y = Hit(c, r, vel.y, false);
						return true;
					}
				}
			}
			pos.y += dy;
			return false;
		}
		int toUp = FloorI(pos.y + dy + Skin);
		for (int r = FloorI(pos.y + Skin) - 1; r >= toUp; r--)
		{
			for (int c = colLeft; c <= colRight; c++)
			{
				if (SolidAt(c, r))
				{
					pos.y = r + 1;
					vel.y = Hit(c, r, vel.y, false);
					return false;
				}
			}
		}
		pos.y += dy;
		return false;
	}

	/// <summary>Notes the tile hit on one axis; the speed left on it (0, or bounced).</summary>
	private float Hit(int c, int r, float speed, bool xAxis)
	{
		if (xAxis)
			trace.collision.x = true;
		else
			trace.collision.y = true;
		trace.tile = new Point(c, r);
		trace.placeableHit = PlaceableAt(c, r);
		return bounciness > 0f && Math.Abs(speed) > minBounceVelocity ? -speed * bounciness : 0f;
	}

	/// <summary>
	/// Puts the feet on row r: pos.y + size.y is r or a hair above it, never below, so the tile
	/// under the feet is row Mathf.CeilToInt(pos.y + size.y).
	/// </summary>
	private void SetBottom(int r)
	{
		float y = r - size.y;
		while (y + size.y > r)
			y = MathF.BitDecrement(y);
		pos.y = y;
	}
}
