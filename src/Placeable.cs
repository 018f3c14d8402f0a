using Lidgren.Network;
using UnityEngine;

/// <summary>
/// A thing placed in a world's PlaceableLayer, covering data.width x data.height tiles from its
/// top-left tile. area lists the covered tiles row by row (area[0] is the top-left one, area[1]
/// the next one to its right). Its behaviour is its script, made through
/// Factory("Placeables", data.placeableScript).
/// </summary>
public class Placeable : IEventMarker
{
	private static int nextUniqueID = 1;

	public int UniqueID;
	public Point[] area;
	public PlaceableData data;
	public EdgeDynamicWorld world;
	public PlaceableScript script;
	public string NameTag;
	public EffectList effects = new EffectList();
	public CustomData customData = new CustomData();
	public bool IsDisabled;
	/// <summary>The name the world file gives it for scripts to find (PlaceableLayer.getPlaceableByTag).</summary>
	public string tag;
	/// <summary>The PIOS node its data's powerNodeGUID names (null: it needs no power).</summary>
	public PIOSNode powerNode;
	/// <summary>The animations its data names, and the one shown.</summary>
	public System.Collections.Generic.Dictionary<string, Animation> animations = new System.Collections.Generic.Dictionary<string, Animation>();
	public Animation currentAnimation;
	private bool powered = true;
	private bool awake;
	private double sleptAt;

	public Placeable(EdgeDynamicWorld world, PlaceableData data, int x, int y)
	{
		this.UniqueID = nextUniqueID++;
		this.world = world;
		this.data = data;
		this.NameTag = data.name;
		int w = data.width < 1 ? 1 : data.width;
		int h = data.height < 1 ? 1 : data.height;
		area = new Point[w * h];
		for (int dy = 0; dy < h; dy++)
			for (int dx = 0; dx < w; dx++)
				area[dy * w + dx] = new Point(x + dx, y + dy);
		foreach (string name in data.animations)
			animations[name] = new Animation(new AnimationSheet(data.guid + "/" + name, w * 32, h * 32, "center"), 0.11f, null, true);
		foreach (Animation first in animations.Values)
		{
			currentAnimation = first;
			break;
		}
		if (!string.IsNullOrEmpty(data.powerNodeGUID))
			powerNode = new PIOSNode(this, data.powerNodeGUID);
		if (!string.IsNullOrEmpty(data.placeableScript))
		{
			script = Factory.Create<PlaceableScript>("Placeables", data.placeableScript);
			if (script == null)
				Debug.LogError("Placeable " + data.guid + ": no script " + data.placeableScript);
		}
		if (script != null)
		{
			script.placeable = this;
			script.OnInit();
		}
	}

	public int Width
	{
		get { return data.width < 1 ? 1 : data.width; }
	}

	public int Height
	{
		get { return data.height < 1 ? 1 : data.height; }
	}

	/// <summary>The centre of the covered tiles, in world units.</summary>
	public Vector2 Middle
	{
		get { return new Vector2(area[0].x + Width / 2f, area[0].y + Height / 2f); }
	}

	/// <summary>The top-left corner, in world units.</summary>
	public Vector2 GetPosition()
	{
		return new Vector2(area[0].x, area[0].y);
	}

	public bool CanActivate()
	{
		return script != null && !IsDisabled && script.CanActivate();
	}

	/// <summary>A player used it: runs the script's OnActivate when it can be activated.</summary>
	public void Activate(PlayerEntity activator)
	{
		if (CanActivate())
			script.OnActivate(activator);
		world.predefinedEventManager.SendGameEvent(area[0].x, area[0].y, PredefinedEventGameEvents.ActivatedPlaceable, this);
	}

	/// <summary>A player standing in it pressed its trigger key: the same as activating it.</summary>
	public void Trigger(PlayerEntity activator)
	{
		Activate(activator);
	}

	/// <summary>Its power node's state; one without a node is powered unless SetPowered(false) cut it.</summary>
	public bool IsPowered()
	{
		return powerNode != null ? powerNode.Powered : powered;
	}

	/// <summary>Placeables are the players' (faction 1); a creature nest (HiveData) is the creatures' (2).</summary>
	public int GetFactionID()
	{
		return data is HiveData ? 2 : 1;
	}

	/// <summary>Blocks the way: one with the "solid" property while unpowered (a shut gate).</summary>
	public bool Solid
	{
		get { return data.HasProperty("solid") && !IsPowered(); }
	}

	/// <summary>Damage adds up in customData "damage"; at the data's customData "health" (none: it can't be hurt) the placeable is removed, or disabled when its data has the "disableOnDamage" property (its script's OnDamageDisabled); its events hear of it (DamageDestroyedPlaceable). A client's take none (the host's removal reaches them).</summary>
	public void receiveDamage(DamageType type, int amount, Entity from, bool notify)
	{
		float health = data.GetCustomFloat("health");
		if (health <= 0f || amount <= 0 || gc.net.IsClient)
			return;
		float damage = customData.getFloat("damage", 0f) + amount;
		customData.set("damage", damage);
		if (damage < health || damage - amount >= health)
			return;
		world.predefinedEventManager.SendGameEvent(area[0].x, area[0].y, PredefinedEventGameEvents.DamageDestroyedPlaceable, this);
		if (data.HasProperty("disableOnDamage"))
		{
			IsDisabled = true;
			if (script != null)
				script.OnDamageDisabled();
		}
		else
			world.placeableLayer.DelayedRemovedPlaceable(this);
	}

	public void SetPowered(bool on)
	{
		if (powerNode != null)
			powerNode.SetPowered(on);
		else
			powered = on;
	}

	public void OnPredefinedEventActivate(PredefinedEvent evt)
	{
		if (script != null)
			script.OnPredefinedEventActivate(evt);
	}

	public void OnPredefinedEventDeactivate(PredefinedEvent evt)
	{
		if (script != null)
			script.OnPredefinedEventDeactivate(evt);
	}

	/// <summary>A message from the placeable's UI page.</summary>
	public void OnGUIMessage(string message)
	{
		if (script != null)
			script.OnGUIMessage(message);
	}

	/// <summary>
	/// Sends the script's message to the other side of the connection: a client's to the server
	/// (which, with relay, passes it on to the other players of the world), the server's to the
	/// players of the world. Single player has no other side, so nothing is sent.
	/// </summary>
	public void SendMessage(NetOutgoingMessage msg, bool relay)
	{
		if (gc.net != null && gc.net.IsConnected)
			gc.net.SendPlaceableMessage(this, msg, relay);
	}

	/// <summary>
	/// Each frame: advances the effects and animation, wakes the script when a player comes within
	/// EdgeDynamicWorld.ViewRange (Sleep when none is), then OnUpdate, and OnVisibleUpdate while
	/// the local player's view holds it.
	/// </summary>
	public void update()
	{
		effects.update();
		if (currentAnimation != null)
			currentAnimation.update();
		if (script == null)
			return;
		bool near = false;
		foreach (Entity e in world.entities)
			if (e is PlayerEntity && !e._killed && Mathf.Abs(e.pos.x - Middle.x) <= EdgeDynamicWorld.ViewRange && Mathf.Abs(e.pos.y - Middle.y) <= EdgeDynamicWorld.ViewRange)
				near = true;
		if (near != awake)
		{
			awake = near;
			double now = gc.system != null ? gc.system.Time : 0.0;
			if (near)
				script.Wake((float)(now - sleptAt));
			else
			{
				sleptAt = now;
				script.Sleep();
			}
		}
		script.OnUpdate();
		PlayerEntity local = EGame.i != null ? EGame.i.getLocalPlayer() : null;
		if (local != null && local.currentWorld == world && Mathf.Abs(local.pos.x - Middle.x) <= EdgeDynamicWorld.ViewRange && Mathf.Abs(local.pos.y - Middle.y) <= EdgeDynamicWorld.ViewRange)
			script.OnVisibleUpdate();
	}

	public void draw()
	{
		if (currentAnimation != null)
			currentAnimation.draw(area[0].x, area[0].y, Color.white);
		effects.draw(area[0].x, area[0].y);
		if (script != null)
			script.OnDraw();
	}

	/// <summary>Drawn after the world's entities.</summary>
	public void lastDraw()
	{
		if (script != null)
			script.OnLastDraw();
	}

	public override string ToString()
	{
		return (data != null ? data.guid : "placeable") + " at " + area[0];
	}
}
