/// <summary>A creature spawner of a holdout room: wave i brings the i'th creature GUID of its customData "waves" (comma-separated).</summary>
[Factory("Placeables", "DungeonSpawner")]
public class DungeonSpawner : PlaceableScript
{
	/// <summary>The creature of that wave, at the spawner; null when it has none for the wave.</summary>
	public Creature DoSpawnWave(int wave)
	{
		string[] waves = placeable.customData.getString("waves", "").Split(',');
		if (wave < 0 || wave >= waves.Length || waves[wave].Trim() == "")
			return null;
		CreatureData data = EGame.i.getDatabase().getTangible<CreatureData>(waves[wave].Trim());
		return EGame.i.getCreatureFactory().Create(data, placeable.world, placeable.Middle.x, placeable.area[0].y + placeable.Height - (data != null ? data.size.y : 0), false);
	}
}
