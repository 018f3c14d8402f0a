using System.Collections.Generic;
using UnityEngine;
using CommonEOS;

/// <summary>
/// A player in a world. The local player is driven by its PlayerControl each frame (update), before
/// the world's physics step. Health, energy and shield are capped by the Health, Energy and Shield
/// attributes; the inventory's size follows InventorySize.
/// </summary>
public class PlayerEntity : Entity
{
	public const byte EntityTypeID = 2;

	private readonly bool local;
	private bool didJump;

	public PlayerControl control;
	public Stats Stats;
	public Container Container;
	public Selector Selector;
	public PlayerNetwork Network;
	public PlayerLink playerLink;
	public Chat Chat;
	public PlaceableManpulator PlaceableManpulator;

	/// <summary>The trash slot's item (emptied by the UI's EmptyTrash).</summary>
	public Item trashItem = new Item();
	public bool showHelmet = true;

	public int shield, maxShield;
	/// <summary>The unique id of the cryopod the player respawns at (null: the master pod).</summary>
	public string boundPod;
	/// <summary>The placeables the player's box overlaps, refreshed each frame (lock it to read).</summary>
	public List<Placeable> occupyingPlaceables = new List<Placeable>();
	/// <summary>What the player rides in as a passenger (null: none); allowTool lets a passenger still use tools.</summary>
	public Entity passengerIn;
	public bool allowTool;
	/// <summary>The vehicle the player drives (null: none).</summary>
	public Vehicle mounted;
	public bool LeftTriggerDown, RightTriggerDown;
	/// <summary>Downed: health ran out; the player comes back at the spawn point RespawnTime seconds later.</summary>
	public PlayerDeath Death = new PlayerDeath();
	public const float RespawnTime = 3f;
	/// <summary>What holds the player (a creature that swallowed it); null: nothing.</summary>
	public Entity parentController;
	/// <summary>Shows markers that are hidden in play (NPC spawners).</summary>
	public bool debugViewMode;

	public GrapplingStates grappleState = GrapplingStates.None;
	public bool ignoreMovementControls;
	public Vector2 knockBackDirection = Vector2.zero;
	/// <summary>Velocity left from a push, fading over a second from lastRemnantTime.</summary>
	public Vector2 remnantVelocity = Vector2.zero;
	public double lastRemnantTime;
	/// <summary>A client's player on the host: where its client aims (PlayerState).</summary>
	public Vector2 aim;

	public PlayerEntity(EdgeDynamicWorld world, bool local)
	{
		this.local = local;
		currentWorld = world;
		entityTypeID = EntityTypeID;
		factionID = 1;
		name = "Player";
		size = new Vector2(0.8f, 1.8f);

		Stats = new Stats(this);
		Container = new Container(this);
		Selector = new Selector(this);
		Network = new PlayerNetwork(this);
		playerLink = new PlayerLink(this);
		Chat = new Chat(this);
		PlaceableManpulator = new PlaceableManpulator(this);
		statusEffects = new StatusEffectContainer(this);
		control = new PlayerControl(this);

		maxHealth = (int)Stats.attributes[PlayerAttribute.Health];
		maxEnergy = (int)Stats.attributes[PlayerAttribute.Energy];
		maxShield = (int)Stats.attributes[PlayerAttribute.Shield];
		health = maxHealth;
		energy = maxEnergy;
		shield = maxShield;
		Stats.attributes.onChanged += OnAttributeChanged;
	}

	/// <summary>The player of this machine (driven by its controls).</summary>
	public bool IsLocal
	{
		get { return local; }
	}

	/// <summary>
	/// Each frame: the selection under the mouse and the placeables stood in, then (local player)
	/// the controls, the jetpack and the toolbar. A client's player on the host uses the tool its
	/// client holds (as the player EGame.getLocalPlayer gives meanwhile) and runs its quests.
	/// </summary>
	public override void update()
	{
		if (!local && gc.net.IsServer)
		{
			EGame.i.acting = this;
			Container.Update();
			EGame.i.acting = null;
			Stats.quests.Update();
		}
		if (!local)
			return;
		if (Death.Downed)
		{
			if (Death.timer.expired())
				Respawn();
			return;
		}
		Selector.Update();
		UpdateOccupyingPlaceables();
		UpdateNearEntities();
		didJump = false;
		control.Update(this, ref didJump);
		Stats.Update(gc.system != null ? gc.system.tick : Time.deltaTime);
		Container.Update();
	}

	/// <summary>True when the player stands in or within 5 units of a station (placeable) of that GUID.</summary>
	public bool checkStationValid(string guid)
	{
		if (currentWorld == null)
			return false;
		foreach (Placeable p in currentWorld.placeableLayer.placeables)
			if (p.data.guid == guid && (occupyingPlaceables.Contains(p) || (p.Middle - pos).sqrMagnitude < 25f))
				return true;
		return false;
	}

	/// <summary>Refreshes the placeables stood in; those just left are told (OnPlayerExit).</summary>
	private void UpdateOccupyingPlaceables()
	{
		List<Placeable> before = new List<Placeable>(occupyingPlaceables);
		FindOccupyingPlaceables();
		foreach (Placeable p in before)
			if (!occupyingPlaceables.Contains(p) && p.script != null)
				p.script.OnPlayerExit(this);
	}

	private void FindOccupyingPlaceables()
	{
		lock (occupyingPlaceables)
		{
			occupyingPlaceables.Clear();
			if (currentWorld == null || currentWorld.placeableLayer == null)
				return;
			int left = (int)System.Math.Floor(Left);
			int right = (int)System.Math.Floor(Right - 0.001f);
			int top = (int)System.Math.Floor(Top);
			int bottom = (int)System.Math.Floor(Bottom - 0.001f);
			for (int y = top; y <= bottom; y++)
			{
				for (int x = left; x <= right; x++)
				{
					Placeable placeable = currentWorld.placeableLayer.GetPlaceable(new Point(x, y));
					if (placeable != null && !occupyingPlaceables.Contains(placeable))
						occupyingPlaceables.Add(placeable);
				}
			}
		}
	}

	private void OnAttributeChanged(PlayerAttribute attribute, float oldValue, float newValue)
	{
		switch (attribute)
		{
			case PlayerAttribute.Health:
				maxHealth = (int)newValue;
				if (health > maxHealth)
					health = maxHealth;
				if (local)
					StatsUIAPI.SendHealthChange(health, maxHealth);
				break;
			case PlayerAttribute.Energy:
				maxEnergy = (int)newValue;
				if (energy > maxEnergy)
					energy = maxEnergy;
				if (local)
					StatsUIAPI.SendEnergyChange(energy, maxEnergy);
				break;
			case PlayerAttribute.Shield:
				maxShield = (int)newValue;
				if (shield > maxShield)
					shield = maxShield;
				if (local)
					StatsUIAPI.SendShieldChange(shield, maxShield);
				break;
			case PlayerAttribute.InventorySize:
				Container.inventory.SetVisibleSlots((int)newValue);
				if (local)
					UIManager.SendCurrentInventory(Container.inventory.activeCount);
				break;
			case PlayerAttribute.Kits:
				if (local && UIManager.v != null)
					StatsUIAPI.SendKitCount((int)newValue);
				break;
		}
	}

	/// <summary>Damage takes the shield first, then health; at 0 health the player is downed.</summary>
	public override void _receiveDamage(DamageType type, int amount, Entity from)
	{
		if (Death.Downed || amount <= 0)
			return;
		int onShield = System.Math.Min(shield, amount);
		if (onShield > 0)
		{
			shield -= onShield;
			if (local)
				StatsUIAPI.SendShieldChange(shield, maxShield);
		}
		if (amount > onShield)
			base._receiveDamage(type, amount - onShield, from);
		if (local)
			StatsUIAPI.SendHealthChange(health, maxHealth);
	}

	public override void receiveHeal(int amount, Entity from)
	{
		if (Death.Downed)
			return;
		base.receiveHeal(amount, from);
		if (local)
			StatsUIAPI.SendHealthChange(health, maxHealth);
	}

	public override void drainEnergy(int amount, Entity from)
	{
		if (Death.Downed || amount <= 0)
			return;
		energy = System.Math.Max(0, energy - amount);
		if (local)
			StatsUIAPI.SendEnergyChange(energy, maxEnergy);
	}

	public override void murdered(Entity murderer)
	{
		Death.Downed = true;
		Death.timer.set(RespawnTime);
		vel = Vector2.zero;
		Debug.Log(name + " was downed" + (murderer != null ? " by " + murderer.name : ""));
		if (local)
			BannerTextUIAPI.AddWarningBannerText("Downed");
	}

	public override bool IsTargetable()
	{
		return !Death.Downed && base.IsTargetable();
	}

	/// <summary>Back at the spawn point with full health, energy and shield.</summary>
	private void Respawn()
	{
		Death.Downed = Death.Incapped = false;
		RemoveParentController();
		ignorePhysics = ignoreTerrain = false;
		health = maxHealth;
		energy = maxEnergy;
		shield = maxShield;
		pos = currentWorld.spawnPoint;
		vel = Vector2.zero;
		StatsUIAPI.SendHealthChange(health, maxHealth);
		StatsUIAPI.SendEnergyChange(energy, maxEnergy);
		StatsUIAPI.SendShieldChange(shield, maxShield);
		Debug.Log(name + " respawned at " + pos);
	}

	public void SetParentController(Entity controller)
	{
		parentController = controller;
	}

	public void RemoveParentController()
	{
		parentController = null;
	}

	/// <summary>Where the player aims: the mouse's world position (a client's player on the host: its client's).</summary>
	public Vector2 GetTargetPosition()
	{
		return local ? gc.system.WorldMousePosition : aim;
	}

	/// <summary>Where the tool in hand turns: the player's shoulder.</summary>
	public Vector2 GetWeaponPivot()
	{
		return new Vector2(pos.x, pos.y + size.y / 3f);
	}

	/// <summary>The unit vector from the weapon pivot toward the aim (the way the player faces when they meet).</summary>
	public Vector2 GetMuzzleForward()
	{
		Vector2 aim = GetTargetPosition() - GetWeaponPivot();
		return aim.sqrMagnitude > 0f ? aim.normalized : new Vector2(flip ? -1f : 1f, 0f);
	}

	/// <summary>The tip of the tool in hand: its ToolRenderer's muzzle x along the aim from the pivot (1 with none).</summary>
	public Vector2 GetMuzzlePosition()
	{
		Tool tool = Container.getActiveTool();
		float length = tool != null && tool.toolRenderer.muzzle.x > 0f ? tool.toolRenderer.muzzle.x : 1f;
		return GetWeaponPivot() + GetMuzzleForward() * length;
	}

	/// <summary>The draw pass: the tool in hand finds its target (OnDraw) and is drawn, turned toward the aim.</summary>
	public override void draw()
	{
		Tool tool = Death.Downed || mounted != null ? null : Container.getActiveTool();
		if (tool == null)
			return;
		tool.OnDraw();
		Vector2 pivot = GetWeaponPivot(), forward = GetMuzzleForward();
		tool.toolRenderer.draw(pivot.x, pivot.y, Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg, forward.x < 0f);
	}

	/// <summary>The player left the ground by a jump or by dropping through a platform.</summary>
	public void OnJump()
	{
		standing = false;
	}

	/// <summary>Reloads the tool in hand, if any.</summary>
	public void Reload()
	{
		Tool tool = Container.getActiveTool();
		if (tool != null)
			tool.OnReload();
	}

	/// <summary>
	/// Puts the item into the inventory (see Sack.Insert); false, with nothing moved, when it doesn't
	/// fit. A client's player on the host gets it in its client's inventory (PlayerLink.GiveItem).
	/// </summary>
	public bool insertItem(Item item, bool notify)
	{
		if (item == null || item.isEmpty())
			return false;
		if (!local && gc.net.IsServer)
		{
			playerLink.GiveItem(item);
			return true;
		}
		bool inserted = Container.inventory.Insert(item, notify, true);
		if (!inserted && notify && local)
			UIManager.UpdateInventoryFull(true);
		return inserted;
	}

	public void SetHelmetVisible(bool visible)
	{
		showHelmet = visible;
		if (local && UIManager.v != null)
			UIManager.v.TriggerEvent("updateHelmet", visible);
	}
}
