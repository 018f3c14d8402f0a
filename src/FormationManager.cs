using System.Collections.Generic;

/// <summary>
/// The formations of a world: plants and crystals, each a group of touching Formation tiles of the
/// foreground. A saw's hits on any of its tiles add up; once they reach the health of the
/// Formation TileData (100 without data) the whole formation is cut: its tiles go and its loot
/// drops where it was hit, one for each tile plus the saw's dropMod.
/// </summary>
public class FormationManager
{
	private const int MaxTiles = 64;
	private readonly Dictionary<int, int> damageTaken = new Dictionary<int, int>();

	/// <summary>True when this hit cut the formation at x, y.</summary>
	public bool DamageFormation(int x, int y, EdgeDynamicWorld world, int damage, int dropMod, Entity damager)
	{
		if (world == null || !world.allowPlantRemove || world.GetForeground(x, y) != TerrainType.Formation || damage <= 0)
			return false;
		List<Point> tiles = Find(world, x, y);
		int key = int.MaxValue, taken;
		foreach (Point p in tiles)
			key = System.Math.Min(key, EdgeWorld.GetPointHash((ushort)p.x, (ushort)p.y));
		TileData data = EGame.i.getDatabase().getTangibles<TileData>().Find(d => d.tileType == TerrainType.Formation);
		damageTaken.TryGetValue(key, out taken);
		if (taken + damage < (data != null ? data.health : 100))
		{
			damageTaken[key] = taken + damage;
			return false;
		}
		damageTaken.Remove(key);
		foreach (Point p in tiles)
			world.SetForeground(p.x, p.y, TerrainType.Empty);
		if (data != null && data.loot != null)
			WorldItem.CreateWorldItem(x + 0.5f, y + 0.5f, world, new Item { TangibleGUID = data.loot, Charges = tiles.Count + dropMod });
		return true;
	}

	/// <summary>The formation's tiles: those touching x, y side by side, up to MaxTiles.</summary>
	private static List<Point> Find(EdgeDynamicWorld world, int x, int y)
	{
		var tiles = new List<Point> { new Point(x, y) };
		for (int i = 0; i < tiles.Count && tiles.Count < MaxTiles; i++)
			foreach (Point n in new[] { new Point(tiles[i].x + 1, tiles[i].y), new Point(tiles[i].x - 1, tiles[i].y), new Point(tiles[i].x, tiles[i].y + 1), new Point(tiles[i].x, tiles[i].y - 1) })
				if (world.GetForeground(n.x, n.y) == TerrainType.Formation && !tiles.Contains(n))
					tiles.Add(n);
		return tiles;
	}
}
