/// <summary>
/// What each TerrainType is: visible tiles are drawn; solid tiles block from every side;
/// platforms block only an entity coming down onto them from above.
/// </summary>
public static class TileRules
{
	public static bool IsVisible(TerrainType t)
	{
		return t != TerrainType.Empty && t != TerrainType.Air;
	}

	public static bool IsPlatform(TerrainType t)
	{
		return t == TerrainType.Platform || t == TerrainType.ArkPlatform;
	}

	/// <summary>Blocks from every side. Platforms and formations (walked through) are not solid.</summary>
	public static bool IsSolid(TerrainType t)
	{
		return IsVisible(t) && !IsPlatform(t) && t != TerrainType.Formation;
	}

	/// <summary>Ground as the world made it: soil, stone and ores (not built structures).</summary>
	public static bool IsNatural(TerrainType t)
	{
		return (t >= TerrainType.Dirt && t <= TerrainType.Ice) || (t >= TerrainType.Aluminum && t <= TerrainType.Cardice);
	}

	/// <summary>Can be damaged and removed (a visible tile that is not impervious).</summary>
	public static bool IsEditable(TerrainType t)
	{
		return IsVisible(t) && t != TerrainType.UnoArtificalRustTraining;
	}
}
