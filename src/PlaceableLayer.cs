using System.Collections.Generic;

/// <summary>
/// The placeables of a world, with a lookup from every covered tile to its placeable.
/// </summary>
public class PlaceableLayer
{
	public EdgeDynamicWorld world;
	public List<Placeable> placeables = new List<Placeable>();
	private readonly Dictionary<int, Placeable> byTile = new Dictionary<int, Placeable>();

	public PlaceableLayer(EdgeDynamicWorld world)
	{
		this.world = world;
	}

	private bool InWorld(int x, int y)
	{
		return x >= 0 && y >= 0 && x <= ushort.MaxValue && y <= ushort.MaxValue && (world == null || world.InBounds(x, y));
	}

	/// <summary>The placeable covering that tile, or null.</summary>
	public Placeable GetPlaceable(Point p)
	{
		return GetPlaceable(p.x, p.y);
	}

	public Placeable GetPlaceable(int x, int y)
	{
		if (!InWorld(x, y))
			return null;
		Placeable placeable;
		return byTile.TryGetValue(EdgeWorld.GetPointHash((ushort)x, (ushort)y), out placeable) ? placeable : null;
	}

	/// <summary>The placeables of that data guid, in the order they were added.</summary>
	public List<Placeable> GetPlaceables(string guid)
	{
		return placeables.FindAll(p => p.data.guid == guid);
	}

	/// <summary>True when every tile of a width x height box from (x, y) is in the world and free.</summary>
	public bool IsFree(int x, int y, int width, int height)
	{
		for (int dy = 0; dy < height; dy++)
			for (int dx = 0; dx < width; dx++)
				if (!InWorld(x + dx, y + dy) || GetPlaceable(x + dx, y + dy) != null)
					return false;
		return true;
	}

	/// <summary>
	/// Builds a placeable of that data with its top-left tile at (x, y), or returns null when the
	/// tiles are taken or outside the world.
	/// </summary>
	public Placeable AddPlaceable(PlaceableData data, int x, int y)
	{
		if (data == null || !IsFree(x, y, data.width < 1 ? 1 : data.width, data.height < 1 ? 1 : data.height))
			return null;
		Placeable placeable = new Placeable(world, data, x, y);
		placeables.Add(placeable);
		foreach (Point p in placeable.area)
			byTile[EdgeWorld.GetPointHash((ushort)p.x, (ushort)p.y)] = placeable;
		if (placeable.script != null && placeable.script.IsUniversalPlaceable() && EGame.i != null)
			EGame.i.GetUniversalPlaceables().Add(placeable);
		return placeable;
	}

	/// <summary>
	/// A player places the item's placeable with its top-left tile at (x, y): the tiles must be free
	/// and its data must allow the spot (CanPlace). The script is told (OnPlaced), a host's players
	/// of the world see it. Null when refused.
	/// </summary>
	public Placeable PlacePlaceable(PlaceableData data, int x, int y, PlayerEntity placer)
	{
		if (data == null || !IsFree(x, y, data.width < 1 ? 1 : data.width, data.height < 1 ? 1 : data.height) || !data.CanPlace(placer, world, x, y))
			return null;
		Placeable placeable = AddPlaceable(data, x, y);
		if (placeable != null && placeable.script != null)
			placeable.script.OnPlaced(placer);
		if (placeable != null && gc.net != null)
			gc.net.SendPlaceableChange(placeable, true);
		return placeable;
	}

	/// <summary>The placeable the world file tagged so, or null.</summary>
	public Placeable getPlaceableByTag(string tag)
	{
		return placeables.Find(p => p.tag == tag);
	}

	/// <summary>Removes it at the start of the next frame (a script may ask for its own removal while the layer is walked).</summary>
	public void DelayedRemovedPlaceable(Placeable placeable)
	{
		ThreadEvents.Main(() => RemovePlaceable(placeable));
	}

	/// <summary>Takes the placeable out of the layer and tells its script (and a host the players of the world).</summary>
	public bool RemovePlaceable(Placeable placeable)
	{
		if (placeable == null || !placeables.Remove(placeable))
			return false;
		foreach (Point p in placeable.area)
		{
			int key = EdgeWorld.GetPointHash((ushort)p.x, (ushort)p.y);
			Placeable there;
			if (byTile.TryGetValue(key, out there) && there == placeable)
				byTile.Remove(key);
		}
		if (placeable.script != null)
			placeable.script.OnRemoved();
		if (EGame.i != null)
			EGame.i.GetUniversalPlaceables().Remove(placeable);
		if (gc.net != null)
			gc.net.SendPlaceableChange(placeable, false);
		return true;
	}

	/// <summary>Removes it; recover drops its item where it stood.</summary>
	public bool RemovePlaceable(Placeable placeable, bool notify, bool recover)
	{
		if (!RemovePlaceable(placeable))
			return false;
		if (recover)
			WorldItem.CreateWorldItem(placeable.Middle.x, placeable.Middle.y, world, new Item { TangibleGUID = placeable.data.guid, Charges = 1 });
		return true;
	}

	/// <summary>The scripts of type T of its placeables, in the order they were added.</summary>
	public List<T> GetPlaceables<T>() where T : PlaceableScript
	{
		List<T> found = new List<T>();
		foreach (Placeable p in placeables)
			if (p.script is T)
				found.Add((T)p.script);
		return found;
	}
}
