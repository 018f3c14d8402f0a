using UnityEngine;

/// <summary>
/// The biome of each column of a world (one biome for the whole width unless set), and the tint
/// each biome gives its terrain.
/// </summary>
public class BiomeMapping
{
	/// <summary>Terrain tint by Biome value.</summary>
	public static Color[] biomeColors = new Color[] {
		Color.white,                          // None
		new Color(0.85f, 1f, 0.8f),           // Grassland
		new Color(1f, 0.92f, 0.75f),          // Desert
		new Color(0.85f, 0.92f, 1f),          // Tundra
		new Color(0.75f, 0.95f, 0.7f),        // Jungle
		new Color(0.8f, 0.8f, 0.85f),         // Cave
	};

	private Biome[] columns;

	public BiomeMapping(int width, Biome biome)
	{
		columns = new Biome[width < 1 ? 1 : width];
		for (int x = 0; x < columns.Length; x++)
			columns[x] = biome;
	}

	/// <summary>Points left or right of the world take the nearest column's biome.</summary>
	public Biome GetBiome(int x, int y)
	{
		return columns[Mathf.Clamp(x, 0, columns.Length - 1)];
	}
}
