/// <summary>Tile values with a meaning of their own.</summary>
public static class PointType
{
	/// <summary>No tile.</summary>
	public const TerrainType None = TerrainType.Empty;
}
