using System;

/// <summary>
/// Messages from a placeable's panel on the UI page. The page names the placeable by the point
/// hash of its first tile, as UIManager.SendPlaceableMessage does the other way.
/// </summary>
public static class PlaceableUIAPI
{
	public static void Bind()
	{
		UIManager.RegisterEvent("placeable.message", new Action<int, string>(OnPlaceableMessage));
	}

	static void OnPlaceableMessage(int placeableID, string message)
	{
		Placeable placeable = FindPlaceable(placeableID);
		if (placeable != null)
			placeable.OnGUIMessage(message);
	}

	/// <summary>The placeable of that id in the local player's world, or null.</summary>
	public static Placeable FindPlaceable(int placeableID)
	{
		if (EGame.i == null)
			return null;
		PlayerEntity player = EGame.i.getLocalPlayer();
		if (player == null || player.EOSWorld == null || player.EOSWorld.placeableLayer == null)
			return null;
		foreach (Placeable placeable in player.EOSWorld.placeableLayer.placeables)
		{
			if (placeable == null || placeable.area == null || placeable.area.Length == 0)
				continue;
			if (EdgeWorld.GetPointHash((ushort)placeable.area[0].x, (ushort)placeable.area[0].y) == placeableID)
				return placeable;
		}
		return null;
	}
}
