/// <summary>
/// A gate in a dungeon room: shut, its tiles are impervious and bar the way; the dungeon's script
/// opens it (Open).
/// </summary>
[Factory("Placeables", "DungeonGate")]
public class DungeonGate : PlaceableScript
{
	private bool open = true;

	public override void OnInit()
	{
		Open = false;
	}

	public bool Open
	{
		get { return open; }
		set
		{
			if (open == value)
				return;
			open = value;
			foreach (Point p in placeable.area)
				placeable.world.SetForeground(p.x, p.y, open ? TerrainType.Empty : TerrainType.UnoArtificalRustTraining);
		}
	}
}
