using Lidgren.Network;
using UnityEngine;

/// <summary>
/// A thing placed in a world's PlaceableLayer, covering data.width x data.height tiles from its
/// top-left tile. area lists the covered tiles row by row (area[0] is the top-left one, area[1]
/// the next one to its right). Its behaviour is its script, made through
/// Factory("Placeables", data.placeableScript).
/// </summary>
public class Placeable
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

	public bool Covers(int x, int y)
	{
		return x >= area[0].x && y >= area[0].y && x < area[0].x + Width && y < area[0].y + Height;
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
	}

	/// <summary>A player standing in it pressed its trigger key: the same as activating it.</summary>
	public void Trigger(PlayerEntity activator)
	{
		Activate(activator);
	}

	/// <summary>Placeables need no power in this build.</summary>
	public bool IsPowered()
	{
		return true;
	}

	/// <summary>A message from the placeable's UI page.</summary>
	public void OnGUIMessage(string message)
	{
		if (script != null)
			script.OnGUIMessage(message);
	}

	/// <summary>
	/// Sends the script's message to the other side of the connection: the server, or the clients
	/// near it. Single player has no other side, so nothing is sent.
	/// </summary>
	public void SendMessage(NetOutgoingMessage msg, bool toServer)
	{
	}

	/// <summary>Each frame: advances the effects, then the script's OnUpdate.</summary>
	public void update()
	{
		effects.update();
		if (script != null)
			script.OnUpdate();
	}

	public void draw()
	{
		effects.draw(area[0].x, area[0].y);
	}

	public override string ToString()
	{
		return (data != null ? data.guid : "placeable") + " at " + area[0];
	}
}
