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
	public StatusEffectContainer statusEffects;

	/// <summary>The trash slot's item (emptied by the UI's EmptyTrash).</summary>
	public Item trashItem = new Item();
	public bool showHelmet = true;

	public int energy, maxEnergy, shield, maxShield;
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

	public GrapplingStates grappleState = GrapplingStates.None;
	public bool ignoreMovementControls;
	public Vector2 knockBackDirection = Vector2.zero;
	/// <summary>Velocity left from a push, fading over a second from lastRemnantTime.</summary>
	public Vector2 remnantVelocity = Vector2.zero;
	public double lastRemnantTime;

	public PlayerEntity(EdgeDynamicWorld world, bool local)
	{
		this.local = local;
		currentWorld = world;
		entityTypeID = EntityTypeID;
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
	/// the controls, the jetpack and the toolbar.
	/// </summary>
	public override void update()
	{
		if (!local)
			return;
		Selector.Update();
		UpdateOccupyingPlaceables();
		didJump = false;
		control.Update(this, ref didJump);
		Stats.Update(gc.system != null ? gc.system.tick : Time.deltaTime);
		Container.Update();
	}

	private void UpdateOccupyingPlaceables()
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

	/// <summary>Where the player aims: the mouse's world position.</summary>
	public Vector2 GetTargetPosition()
	{
		return gc.system.WorldMousePosition;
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

	/// <summary>Puts the item into the inventory (see Sack.Insert); false, with nothing moved, when it doesn't fit.</summary>
	public bool insertItem(Item item, bool notify)
	{
		if (item == null || item.isEmpty())
			return false;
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
