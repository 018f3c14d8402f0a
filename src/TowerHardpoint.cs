/*
 * A placeable slot holds at most one tower, chosen by a TowerType index into parallel static
 * tables for script type, build cost and upgrade cost. The tower type and upgrade level persist in
 * the placeable's customData; ActiveTower and UpgradeValue read it on each get, and OnPostLoad
 * rebuilds the script from the stored type. Local GUI messages spend inventory items, change state
 * and, on clients, send a TowerPacket through the placeable, and OnReceiveMessage applies the same
 * packets. Update, draw and message calls are forwarded to the current TowerScript, and a
 * construction animation plays for one second after each build.
 */
using System;
using UnityEngine;
using Lidgren.Network;
[Factory("Placeables", "TowerHardpoint")]
public class TowerHardpoint : PlaceableScript
{
	private TowerScript towerScript;
	private TowerType activeTower;
	public int style;
	/// <summary>
	/// Cached level, refreshed from customData by every UpgradeValue get.
	/// </summary>
	private byte upgradeValue;
	private Animation constructionFX = new Animation(new AnimationSheet("effect_construction", 64, 64, "center"), 0.11f, new int[]
	{
		0,
		1,
		2,
		3,
		4,
		5
	}, false);
	/// <summary>
	/// The construction animation is drawn until this expires; BuildTower restarts it at 1 second.
	/// </summary>
	private Timer constructionTimer = new Timer(1.0);

	public TowerHardpoint()
	{
	}
	private TowerType ActiveTower
	{
		get
		{
			byte storedTowerType = 0;
			// A stored byte is used only if it indexes into towerScripts; otherwise the cached
			// field is returned unchanged.
			if (this.placeable.customData.get<byte>("towertype", out storedTowerType) && storedTowerType < TowerHardpoint.towerScripts.Length)
			{
				this.activeTower = (TowerType)storedTowerType;
			}
			return this.activeTower;
		}
		set
		{
			this.activeTower = value;
			this.placeable.customData.set("towertype", (byte)this.activeTower);
		}
	}

	public byte UpgradeValue
	{
		get
		{
			this.placeable.customData.get<byte>("towerUpgradeValue", out this.upgradeValue);
			return this.upgradeValue;
		}
		set
		{
			this.upgradeValue = value;
			this.placeable.customData.set("towerUpgradeValue", this.upgradeValue);
		}
	}

	public override void OnInit()
	{
	}

	public bool HasTower()
	{
		return this.ActiveTower != TowerType.None;
	}

	public override void OnPostLoad()
	{
		// The small tower variant uses style 1 and a spheres construction effect, and OnGUIMessage
		// charges it in a different item.
		if (this.placeable.data.guid == "plc_tower_small")
		{
			this.style = 1;
			this.constructionFX = new Animation(new AnimationSheet("effect_construction_spheres", 64, 64, "center"), 0.11f, new int[]
			{
				0,
				1,
				2,
				3,
				4,
				5
			}, false);
		}
		// Rebuilding from the stored type recreates the script after load; BuildTower writes the
		// same type back.
		if (this.ActiveTower != TowerType.None)
		{
			this.BuildTower(this.ActiveTower);
		}
	}

	public override void OnPlayerExit(PlayerEntity player)
	{
		UIManager.SendPlaceableMessage(this.placeable, new object[]
		{
			"Exit"
		});
	}

	public override void OnActivate(PlayerEntity activator)
	{
		// Only players currently occupying this placeable can open it, and only the local player's
		// activation sends a UI message.
		if (!activator.occupyingPlaceables.Contains(this.placeable))
		{
			return;
		}
		if (activator == EGame.i.getLocalPlayer())
		{
			// An empty slot shows the build cost entry (index 0, which is 0), and a built tower
			// shows its upgrade cost.
			if (this.ActiveTower == TowerType.None)
			{
				UIManager.SendPlaceableMessage(this.placeable, new object[]
				{
					"towerSelect",
					this.ActiveTower.ToString(),
					this.UpgradeValue,
					TowerHardpoint.towerCost[(int)this.ActiveTower]
				});
			}
			else
			{
				UIManager.SendPlaceableMessage(this.placeable, new object[]
				{
					"towerSelect",
					this.ActiveTower.ToString(),
					this.UpgradeValue,
					TowerHardpoint.upgradeCost[(int)this.ActiveTower]
				});
			}
		}
	}

	public override void OnGUIMessage(string message)
	{
		// Default payment is "charge", shown as "towers" in the warning; the small tower variant
		// uses "element115", shown as "lightweapons".
		string costGUID = "charge";
		string costName = "towers";
		if (this.placeable.data.guid == "plc_tower_small")
		{
			costGUID = "element115";
			costName = "lightweapons";
		}
		if (message.StartsWith("TowerSelect_"))
		{
			// The text after "TowerSelect_" is parsed case-insensitively as a TowerType name;
			// Enum.Parse throws if it matches none.
			string towerName = message.Split(new char[]{'_'})[1];
			TowerType towerType = (TowerType)Enum.Parse(typeof(TowerType), towerName, true);
			// The total must cover the cost and RemoveCharge must also succeed before anything is
			// built; any real tower costs 5.
			if (EGame.i.getLocalPlayer().Container.inventory.getTotal(costGUID) >= TowerHardpoint.towerCost[(int)towerType] && EGame.i.getLocalPlayer().Container.inventory.RemoveCharge(costGUID, TowerHardpoint.towerCost[(int)towerType]))
			{
				this.BuildTower(towerType);
				// A client builds locally first and then sends a Build packet carrying the type
				// byte, which the receiver applies through OnReceiveMessage.
				if (gc.net.IsClient)
				{
					NetOutgoingMessage netOutgoingMessage = gc.net.CreateMessage(0);
					netOutgoingMessage.Write((byte)TowerPacket.Build);
					netOutgoingMessage.Write((byte)towerType);
					this.placeable.SendMessage(netOutgoingMessage, true);
				}
			}
			else
			{
				BannerTextUIAPI.AddWarningBannerText("Need More " + costName);
			}
		}
		else
		{
			switch (message)
			{
			case "Destroy":
				if (this.ActiveTower != TowerType.None)
				{
					this.DestroyTower();
					if (gc.net.IsClient)
					{
						NetOutgoingMessage netOutgoingMessage = gc.net.CreateMessage(0);
						netOutgoingMessage.Write((byte)TowerPacket.Destroy);
						this.placeable.SendMessage(netOutgoingMessage, true);
					}
				}
				break;
			case "TowerUpgrade":
				// An upgrade needs a built tower and a level below 2, and costs 15 of the payment
				// item.
				if (this.ActiveTower != TowerType.None && this.CanUpgrade())
				{
					if (EGame.i.getLocalPlayer().Container.inventory.getTotal(costGUID) >= TowerHardpoint.upgradeCost[(int)this.ActiveTower] && EGame.i.getLocalPlayer().Container.inventory.RemoveCharge(costGUID, TowerHardpoint.upgradeCost[(int)this.ActiveTower]))
					{
						this.Upgrade(this);
						if (gc.net.IsClient)
						{
							NetOutgoingMessage upgradeMessage = gc.net.CreateMessage(0);
							upgradeMessage.Write((byte)TowerPacket.Upgrade);
							// The packet carries the resulting level, so the receiver sets an
							// absolute value rather than adding one.
							upgradeMessage.Write(this.UpgradeValue);
							this.placeable.SendMessage(upgradeMessage, true);
						}
					}
					else
					{
						BannerTextUIAPI.AddWarningBannerText("Need More " + costName);
					}
				}
				break;
			}
		}
	}

	public override void OnReceiveMessage(NetIncomingMessage msg)
	{
		// Packet layout: one TowerPacket byte, then a type byte for Build, a level byte for
		// Upgrade, or the tower script's payload for TowerMessage.
		TowerPacket towerPacket = (TowerPacket)msg.ReadByte();
		switch (towerPacket)
		{
		case TowerPacket.Build:
		{
			TowerType tower = (TowerType)msg.ReadByte();
			// A type byte from the network is accepted only if it indexes a non-null script entry,
			// which excludes None at index 0.
			if (TowerHardpoint.IsBuildableTower(tower))
			{
				this.BuildTower(tower);
			}
			break;
		}
		case TowerPacket.Destroy:
			this.DestroyTower();
			break;
		case TowerPacket.Upgrade:
			this.UpgradeValue = msg.ReadByte();
			if (this.towerScript != null)
			{
				this.towerScript.OnUpgraded(this, this.UpgradeValue);
			}
			break;
		case TowerPacket.TowerMessage:
			if (this.towerScript != null)
			{
				this.towerScript.OnMessage(this, msg);
			}
			break;
		}
	}

	/// <summary>
	/// Wraps a tower script's message behind the TowerMessage tag so that the receiving hardpoint
	/// passes it to its script's OnMessage.
	/// </summary>
	public void SendTowerMessage(NetOutgoingMessage msg, bool replicated = false)
	{
		NetOutgoingMessage netOutgoingMessage = gc.net.CreateMessage(0);
		netOutgoingMessage.Write((byte)TowerPacket.TowerMessage);
		netOutgoingMessage.Write(msg);
		this.placeable.SendMessage(netOutgoingMessage, replicated);
	}

	/// <summary>
	/// Notifies the script, resets type to None and level to 0, tells the UI to offer a rebuild at
	/// build cost, and shows the placeable's own sprite again.
	/// </summary>
	private void DestroyTower()
	{
		if (this.towerScript != null)
		{
			this.towerScript.OnDestroy(this);
		}
		this.towerScript = null;
		this.ActiveTower = TowerType.None;
		this.UpgradeValue = 0;
		UIManager.SendPlaceableMessage(this.placeable, new object[]
		{
			"towerRebuild",
			this.ActiveTower.ToString(),
			0,
			TowerHardpoint.towerCost[(int)this.ActiveTower]
		});
		this.placeable.currentAnimation.alpha = 1f;
	}

	/// <summary>
	/// Restarts the construction timer, creates the script for this type by reflection, stores the
	/// type, and tells the UI to offer an upgrade at level 0. The placeable's own sprite is hidden
	/// so the tower can draw in its place.
	/// </summary>
	private void BuildTower(TowerType tower)
	{
		this.constructionTimer.set(1.0);
		Type type = TowerHardpoint.towerScripts[(int)tower];
		this.towerScript = (TowerScript)Activator.CreateInstance(type);
		this.ActiveTower = tower;
		if (this.towerScript != null)
		{
			this.towerScript.OnCreated(this);
		}
		UIManager.SendPlaceableMessage(this.placeable, new object[]
		{
			"towerRebuild",
			tower.ToString(),
			0,
			TowerHardpoint.upgradeCost[(int)this.ActiveTower]
		});
		this.placeable.currentAnimation.alpha = 0f;
	}

	public override void OnDraw()
	{
		if (this.towerScript != null)
		{
			this.towerScript.Draw(this);
		}
	}

	public override void OnLastDraw()
	{
		if (!this.constructionTimer.expired())
		{
			// The construction effect is drawn 0.1 above the placeable in the last draw pass, only
			// while the timer runs.
			this.constructionFX.draw(this.placeable.GetPosition().x, this.placeable.GetPosition().y + 0.1f, Color.white);
		}
	}

	public override void OnUpdate()
	{
		// The effect animation advances every update even when it is not being drawn.
		this.constructionFX.update();
		if (this.towerScript != null)
		{
			this.towerScript.OnUpdate(this);
		}
	}

	private static bool IsBuildableTower(TowerType tower)
	{
		int index = (int)tower;
		return index >= 0 && index < TowerHardpoint.towerScripts.Length && TowerHardpoint.towerScripts[index] != null;
	}

	/// <summary>
	/// Levels run from 0 to 2: a built tower upgrades 0 to 1, then 1 to 2, and CanUpgrade then
	/// returns false.
	/// </summary>
	private bool CanUpgrade()
	{
		return this.ActiveTower != TowerType.None && this.UpgradeValue != 2;
	}

	/// <summary>
	/// Raises the level by one, passes the given hardpoint to the script's OnUpgraded, and
	/// refreshes the UI with the new level and the upgrade cost.
	/// </summary>
	public void Upgrade(TowerHardpoint hardpoint)
	{
		if (!this.CanUpgrade())
		{
			return;
		}
		this.UpgradeValue += 1;
		if (this.towerScript != null)
		{
			this.towerScript.OnUpgraded(hardpoint, this.UpgradeValue);
		}
		UIManager.SendPlaceableMessage(this.placeable, new object[]
		{
			"towerRebuild",
			this.ActiveTower.ToString(),
			this.UpgradeValue,
			TowerHardpoint.upgradeCost[(int)this.ActiveTower]
		});
	}

	public override void OnVisibleUpdate()
	{
		if (this.towerScript != null)
		{
			this.towerScript.OnVisualUpdate(this);
		}
	}

	/// <summary>
	/// These three tables are indexed by (int)TowerType and must stay aligned; index 0 is None,
	/// with no script and zero costs.
	/// </summary>
	private static Type[] towerScripts = new Type[]
	{
		null,
		typeof(ProjectileTower),
		typeof(BeamTower),
		typeof(AOETower),
		typeof(SlowTower)
	};

	private static int[] towerCost = new int[]
	{
		0,
		5,
		5,
		5,
		5
	};

	private static int[] upgradeCost = new int[]
	{
		0,
		15,
		15,
		15,
		15
	};
}
