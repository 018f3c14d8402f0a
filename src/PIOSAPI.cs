using System;

/// <summary>
/// The PIOS (logic wiring) panel of a placeable. The page tells which placeable's panel it shows;
/// zooming or the placeable going away closes that panel.
/// </summary>
public static class PIOSAPI
{
	static bool placeableOpen;
	static int openPlaceableID;

	public static void Bind()
	{
		UIManager.RegisterEvent("pios.placeableOpened", new Action<int>(id => {
			openPlaceableID = id;
			placeableOpen = true;
		}));
		UIManager.RegisterEvent("pios.placeableClosed", new Action<int>(id => {
			if (placeableOpen && openPlaceableID == id)
				placeableOpen = false;
		}));
	}

	public static void OnUpdate()
	{
		if (placeableOpen && PlaceableUIAPI.FindPlaceable(openPlaceableID) == null)
			ClosePlaceablePIOS();
	}

	/// <summary>Closes the placeable's panel if one is open.</summary>
	public static void ClosePlaceablePIOS()
	{
		if (!placeableOpen)
			return;
		placeableOpen = false;
		int id = openPlaceableID;
		if (UIManager.v == null)
			return;
		ThreadEvents.Main(() => {
			if (UIManager.v != null)
				UIManager.v.TriggerEvent("pios.closePlaceable", id);
		});
	}
}
