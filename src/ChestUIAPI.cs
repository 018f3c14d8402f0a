/*
 * A static bridge between chest sacks and the Coherent UI view. Bind registers handlers for the
 * "closeChest" and "chestTakeAll" UI events. OpenChest binds UI item slots to a sack and raises
 * "openChest" on the main thread. CloseChest clears the local active chest and raises
 * "closeChest".
 */
using UnityEngine;
using Coherent.UI;
using Coherent.UI.Binding;
using System.Collections.Generic;

public class ChestUIAPI
{
	public static void Bind()
	{
		UIManager.RegisterEvent("closeChest", new System.Action(OnCloseChest));
		UIManager.RegisterEvent ("chestTakeAll", new System.Action (OnChestTakeAll));
	}

	static void OnChestTakeAll()
	{
		PlayerEntity player = EGame.i.getLocalPlayer ();
		if (player == null) {
			return;
		}
		if (player.Container.openChest == null) {
			return;
		}

		Sack openSack = player.Container.openChestSack;
		if (openSack.activeCount <= 0) {
			return;
		}

		bool complete = false;
		bool notEmpty = false;
		// Each slot's item is copied and offered to the player's inventory; on success the chest
		// slot is emptied and the server is told which index was taken.
		for (int i = 0; i < SlotInfo.chestSlots.Length; i++) {
			Item item = openSack[i].Copy ();
			if (!item.isEmpty ()) {
				notEmpty = true;
			}

			if (!player.insertItem (item, true)) {
				continue;
			} else {
				complete = true;
			}
			openSack [i].Empty (true);
			player.Network.ChestTake (i);
		}
		// The popup appears only when the chest held items and none of them fit.
		if (notEmpty && !complete) {
			PopupDialogUI.QuickConfirm("Chest too heavy!", "The chest is too big to store in your inventory", "Dang",null);
		}
	}

	private static void OnCloseChest()
	{
		// Only clients play the deactivate sound here, while the active chest is cleared in every
		// role.
		if (gc.net.IsClient) {
			if (EGame.i.getLocalPlayer().Container.openChest != null) {
				if (EGame.i.getLocalPlayer().Container.openChest.placeable.data.deactivateSound != string.Empty) {
					gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(EGame.i.getLocalPlayer().Container.openChest.placeable.data.deactivateSound),
					                     EGame.i.getLocalPlayer().Container.openChest.placeable.GetPosition());
				}
			}
		}
		EGame.i.getLocalPlayer().Container.ClearActiveChest();
	}

	public static void OpenChest(Sack sack)
	{
		if (sack.activeCount <= 0)
			return;

		// The loop is bounded by both the UI slot count and the sack's active count.
		for (int j = 0; j < SlotInfo.chestSlots.Length && j < sack.activeCount; j++) {
			GameSlot slot = SlotInfo.chestSlots [j];
			List<ItemSlot> list = ItemSlot.GetSlots (slot);
			if (list == null)
				continue;

			Item item = sack [j];

			foreach (ItemSlot itemSlot in list) {
				// Binding the sack lets edits in a UI slot land in this chest's sack.
				itemSlot.sack = sack;
				itemSlot.SetItem (item);
			}
		}

		// Runs on the main thread; the key hashes the local open chest's first area tile, or stays
		// -1 when there is no open chest.
		ThreadEvents.Main (new onCallback (delegate {
			int key = -1;
			if(EGame.i.getLocalPlayer() != null && EGame.i.getLocalPlayer().Container.openChest != null) {
				Placeable p = EGame.i.getLocalPlayer().Container.openChest.placeable;
				if(p != null) {
					int x = p.area[0].x;
					int y = p.area[0].y;
					key = EdgeWorld.GetPointHash((ushort) x, (ushort) y);
				}
			}
			UIManager.v.TriggerEvent("openChest", key, sack.activeCount);
		}), null);
	}

	public static void CloseChest(Sack sack)
	{
		EGame.i.getLocalPlayer().Container.ClearActiveChest();

		ThreadEvents.Main (new onCallback (delegate {
			UIManager.v.TriggerEvent("closeChest");
		}), null);
	}
}
