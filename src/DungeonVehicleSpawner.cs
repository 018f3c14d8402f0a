/// <summary>A vehicle pad of a holdout room: DoSpawn puts the vehicle of its customData "vehicleGUID" (a VehicleData) on it.</summary>
[Factory("Placeables", "DungeonVehicleSpawner")]
public class DungeonVehicleSpawner : PlaceableScript
{
	public void DoSpawn()
	{
		VehicleData data = EGame.i.getDatabase().getTangible<VehicleData>(placeable.customData.getString("vehicleGUID", ""));
		if (data != null)
			placeable.world.spawnEntity(EntityType.Vehicle, placeable.Middle.x, placeable.area[0].y + placeable.Height - data.size.y, new ScriptedEntitySettings { data = data });
	}
}
