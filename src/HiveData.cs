/*
 * Builds hive settings from a JSON record: five optional creature GUIDs plus spawn count, check
 * interval, range and default spawn point, each set to a fallback when its lookup does not report
 * the key as found.
 */
using LitJson;
using UnityEngine;

[Factory("Tangibles", "Hive")]
public class HiveData : PlaceableData
{
	public int NumberToSpawn;
	public float SpawnTimeCheck;
	public float RangeToSpawn;
	public Vector2 DefaultSpawnPoint;
	/// <summary>
	/// Slots 0 to 4 match keys CreatureGUID_A to CreatureGUID_E, and a missing key leaves its slot
	/// null. Of the fallbacks, only RangeToSpawn is non-zero.
	/// </summary>
	public string[] CreatureGUIDs = new string[5];

	public HiveData(JsonData data) : base(data)
	{
		if (!getString(rootJson, "CreatureGUID_A", out CreatureGUIDs[0]))
			CreatureGUIDs[0] = null;

		if (!getString(rootJson, "CreatureGUID_B", out CreatureGUIDs[1]))
			CreatureGUIDs[1] = null;

		if (!getString(rootJson, "CreatureGUID_C", out CreatureGUIDs[2]))
			CreatureGUIDs[2] = null;

		if (!getString(rootJson, "CreatureGUID_D", out CreatureGUIDs[3]))
			CreatureGUIDs[3] = null;

		if (!getString(rootJson, "CreatureGUID_E", out CreatureGUIDs[4]))
			CreatureGUIDs[4] = null;

		if (!getInt(rootJson, "NumberToSpawn", out NumberToSpawn))
			NumberToSpawn = 0;

		if (!getFloat(rootJson, "SpawnTimeCheck", out SpawnTimeCheck))
			SpawnTimeCheck = 0;

		if (!getFloat(rootJson, "RangeToSpawn", out RangeToSpawn))
			RangeToSpawn = 10;

		if (!getVector2(rootJson, "DefaultSpawnPoint", out DefaultSpawnPoint))
			DefaultSpawnPoint = new Vector2();
	}
}
