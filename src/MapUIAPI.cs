/*
 * Bridges the map UI and the game. Once Bind has registered it, the UI calls back into OnSaveMap,
 * and LoadMap pushes a saved map to the UI. Each saved map is an inventory item whose custom data
 * holds the JSON, one item per name. UpdateView sends player icons on every call and sends the
 * view only when it changes.
 */
using System;
using NP2;
using UnityEngine;
using Coherent.UI.Binding;

public class MapUIAPI
{
	public static void Bind()
	{
		UIManager.v.BindCall(F.Dx("SaveMap"), (Action<string,string>)OnSaveMap);
	}
	public static void LoadMap(string name, string json)
	{
		// Does nothing when no UI manager exists, so callers need not check first.
		if(UIManager.v == null) return;
		UIManager.v.TriggerEvent(F.Dx("LoadMap"), name, json);
	}
	public static void OnSaveMap(string name, string json)
	{
		Inventory inv = EGame.i.getLocalPlayer().Container.getInventory();
		Item match = null;
		// Scans only the first activeCount slots. If two items share the name, the later slot wins
		// and only its JSON is overwritten.
		for(int I = 0; I < inv.activeCount; I += 1)
		{
			if(inv[I].isEmpty()) continue;
			if(inv[I].TangibleGUID == F.Dx("Assets/Scripts/MapUIAPI.cs") && inv[I].name == name)
			{
				match = inv[I];
			}
		}

		if(match == null)
		{
			// With no existing map item, one is created with a random 64-bit serial and the same
			// GUID string the scan above matches on.
			match = new Item() {
				name = name, TangibleGUID = F.Dx("Assets/Scripts/MapUIAPI.cs"), serialID = ItemDefine.Get64BitRandom()
			};
			match.customData.set(F.Dx("d125"), json);
			// If insertItem returns false, the item goes to the container's rewards instead.
			if(EGame.i.getLocalPlayer().insertItem(match, true) == false)
			{
				EGame.i.getLocalPlayer().Container.AddReward(match);
			}
		}
		else
		{
			match.customData.set(F.Dx("d125"), json);
		}
	}
	/// <summary>
	/// The last center and zoom sent to the UI, kept so UpdateView can skip unchanged SetView
	/// events.
	/// </summary>
	public static Vector2 lastSentPoint = Vector2.zero;
	public static float lastZoom = 0.0f;
	public static void UpdateView()
	{
		// Zoom is the camera's pixel height over the zoom value, e.g. 1080 / 2 = 540.
		float zoom = (float)(gc.system.defaultCamera.pixelHeight) / gc.system.zoom;
		if(UIManager.v == null) return;
		if(EGame.i.getLocalPlayer() == null) return;
		var list = EGame.i.getOverworld().players;
		MapIcon[] icons = new MapIcon[list.Count];
		for(int I = 0; I < list.Count; I += 1)
		{
			icons[I] = new MapIcon() {
				colorName = (list[I] == EGame.i.getLocalPlayer()) ? F.Dx("#f00") : F.Dx("#ff0"),
					x = list[I].pos.x,
					y = list[I].pos.y
			};
		}
		UIManager.v.TriggerEvent(F.Dx("UpdateIcons"), icons);

		// Icons go out on every call, but SetView is sent only when the center or the zoom differs
		// from the last pair sent.
		if(gc.system.WorldScreenCenter == lastSentPoint && zoom == lastZoom) return;
		lastSentPoint = gc.system.WorldScreenCenter;
		lastZoom = zoom;
		UIManager.v.TriggerEvent(F.Dx("SetView"), lastSentPoint.x, lastSentPoint.y, lastZoom);
	}
}
