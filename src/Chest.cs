/*
 * A placeable container holds a Sack of items that one player at a time can open. Activation
 * follows one of three paths. With no network role it opens the UI directly, a client does nothing
 * locally, and the server claims the chest for the activator and tells that player's link to open
 * it. Setting Opener drives the lock state, which the server broadcasts and which shows a looping
 * lock animation. OnUpdate releases the opener when they leave the world's entity list, change
 * worlds or stray more than 6 units away. Sack slots are saved to and restored from the
 * placeable's custom data under keys "i" plus the slot index.
 */
using System.Collections.Generic;
using UnityEngine;
using Lidgren.Network;
using Coherent.UI;

[FactoryAttribute("Placeables", "Chest")]
public class Chest : PlaceableScript
{
	/// <summary>
	/// Created in OnInit with 65 slots, of which only the data's slot count are made visible;
	/// ChestDeposit and ChestRetrieve read and change it directly.
	/// </summary>
	public Sack sack;
	/// <summary>
	/// Backing field; assign through Opener so the lock state follows it.
	/// </summary>
	private PlayerEntity opener;
	private bool locked;
	/// <summary>
	/// Non-null while the chest is locked; SetLocked creates and ends it.
	/// </summary>
	private AnimationEffect lockFX;

	public PlayerEntity Opener
	{
		get { return opener; }
		// Any non-null opener locks the chest and null unlocks it, so CanActivate refuses everyone
		// else until the opener is cleared.
		set { 
			opener = value;
			SetLocked(opener != null);
		}
	}

	public override void OnInit()
	{
		sack = new Sack(65);
		sack.SetVisibleSlots(((ChestData)placeable.data).slots);
	}

	public override bool CanActivate()
	{
		return !locked;
	}

	public override void OnActivate(PlayerEntity activator)
	{
		// With no network role the chest opens at once for the activator.
		if (!gc.net.IsClient && !gc.net.IsServer) {
			Opener = activator;
			Open();
			return;
		} else if (gc.net.IsClient) {
			return;
		} else if (gc.net.IsServer) {
			// On the server a different activator gets a locked message naming the current opener,
			// and the opener activating again is ignored.
			if (Opener != null) {
				if (Opener != activator) {
					activator.playerLink.SendLockedMessage(LockedMessages.Chest, opener);
				}
				return;
			} else {
				Opener = activator;
			}
		}

		// Only the server's claiming branch falls through to here, because every other branch
		// returns.
		if (gc.net.IsServer) {
			activator.playerLink.OpenChest(this);
		}
		activator.Container.SetActiveChest(this);
	}
	
	public override void OnReceiveMessage(NetIncomingMessage msg)
	{
		// Layout is a ChestMessage byte, then a boolean plus pad bits for Lock or a string for
		// Rename; this must match the writers in SetLocked, OnGUIMessage and OnPlaced.
		ChestMessage type = (ChestMessage) msg.ReadByte ();
		switch (type) {
		case ChestMessage.Lock:
			bool newLocked = msg.ReadBoolean();
			// Realigns after the single-bit boolean, mirroring WritePadBits in SetLocked.
			msg.ReadPadBits();

			SetLocked(newLocked);
			break;
		case ChestMessage.Rename:
			placeable.NameTag = msg.ReadString();
			break;
		}
	}

	public void SetLocked(bool newLocked) {
		// The server forwards every lock change to peers, which apply it through OnReceiveMessage.
		if (gc.net.IsServer) {
			NetOutgoingMessage msg = gc.net.CreateMessage (NetRef.msgplaceable);
			msg.Write((byte)ChestMessage.Lock);
			msg.Write(newLocked);
			msg.WritePadBits();
			placeable.SendMessage(msg, false);
		}
		if (!newLocked) {
			if (lockFX != null) {
				lockFX.done = true;
				lockFX = null;
			}
		} else {
			// The lock animation is added only once, so repeated locks don't stack effects.
			if (lockFX == null) {
				lockFX = new AnimationEffect(0.5f, -1f, "chestLockFX", 32, 32, 0.11f, new int[]{0, 1, 2, 3}, true);
				placeable.effects.addEffect(EffectDepth.Last, lockFX);
			}
		}
		locked = newLocked;
	}

	public override void OnUpdate()
	{
		if (Opener == null) {
			return;
		}
		// An opener missing from the world's entity list is released without Close, so nothing is
		// sent to them.
		if (!Opener.EOSWorld.entities.Contains(Opener)) {
			Opener = null;
			return;
		}
		if (Opener.currentWorld != placeable.world) {
			Close();
			Opener = null;
			return;
		}
		// Example: an opener 7 units from the chest's middle closes the chest and unlocks it.
		if (Vector2.Distance (opener.pos, placeable.Middle) > 6f) {
			Close();
			Opener = null;
		}
	}

	public void Open()
	{
		// Returns early when this chest is already the local player's active chest, so the UI
		// isn't refilled and the sound isn't replayed.
		if (EGame.i.getLocalPlayer().Container.openChest == this) {
			return;
		}

		// Any other chest left active is dropped before this one takes its place.
		EGame.i.getLocalPlayer().Container.ClearActiveChest();
		EGame.i.getLocalPlayer().Container.SetActiveChest(this);

		ChestUIAPI.OpenChest(sack);

		if (placeable.data.activateSound != string.Empty) {
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(placeable.data.activateSound), placeable.GetPosition());
		}
	}

	public void SendClose()
	{
		// Without a connection the opener is released locally, and the close sound plays only if
		// someone had the chest open.
		if (!gc.net.IsConnected) {
			if (opener != null) {
				Opener = null;
				if (placeable.data.deactivateSound != string.Empty)
				{
					gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(placeable.data.deactivateSound), placeable.GetPosition());
				}
			}
		}
		// Clients then ask the server to close the chest, which they identify by area[0].x,
		// area[1].y and the world ID, the same key Close sends.
		if (!gc.net.IsClient) {
			return;
		}
		EGame.i.getLocalPlayer().playerLink.CloseChest((ushort)placeable.area[0].x,(ushort)placeable.area[1].y, placeable.world.worldID);
	}

	public void Close()
	{
		// The server notifies the opener's link, and any other role closes the local chest UI; the
		// sound plays in both cases.
		if (gc.net.IsServer) {
			if (opener != null) {
				opener.playerLink.CloseChest((ushort)placeable.area[0].x, (ushort)placeable.area[1].y, placeable.world.worldID);
			}
		} else {
			ChestUIAPI.CloseChest(sack);
		}
		if (placeable.data.deactivateSound != string.Empty) {
			gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(placeable.data.deactivateSound), placeable.GetPosition());
		}
	}
	
	public override void OnPreSave()
	{
		// Old keys go first so that emptied slots don't reload stale items: if slot 3 was saved
		// and later emptied, "i3" is removed and not written again.
		for (int i=0; i < sack.Count; i++) {
			if (placeable.customData.contains("i" + i)) {
				placeable.customData._data.Remove("i" + i);
			}
		}
		for (int i=0; i < sack.Count; i++) {
			if (!sack[i].isEmpty()) {
				placeable.customData.add("i" + i, sack[i]);
			}
		}
	}
	
	public override void OnPostLoad()
	{		
		for (int i=0; i < sack.Count; i++) {
			Item item = null;
			// Slots without a saved key keep their current contents.
			if (placeable.customData.get<Item>("i" + i, out item)) {
				sack[i].Set(item, false);
			}
		}
	}
	
	public override bool CanRemove(PlayerEntity remover)
	{
		// Removal is refused while any slot up to sack.Count holds an item, including slots beyond
		// the visible count.
		for (int i=0; i < sack.Count; i++) {
			if (!sack[i].isEmpty()) {
				return false;
			}
		}
		if (!gc.net.IsServer) {
			ChestUIAPI.CloseChest(sack);
		}
		return true;
	}

	public int GetVisibleSlots()
	{
		return ((ChestData)placeable.data).slots;
	}

	public override void OnGUIMessage(string message)
	{
		// Example: "chest:Ore" renames the chest to "Ore", while "chest:" alone is ignored;
		// clients then send a Rename message.
		if (message.StartsWith("chest:")) {
			string newName = message.Substring("chest:".Length);
			if (newName != string.Empty) {
				placeable.NameTag = newName;
				if (gc.net.IsClient) {
					NetOutgoingMessage msg = gc.net.CreateMessage (NetRef.msgplaceable);
					msg.Write((byte)ChestMessage.Rename);
					msg.Write(placeable.NameTag);
					placeable.SendMessage(msg, true);
				}
			}
			return;
		}
	}

	public override void OnPlaced(PlayerEntity placer)
	{
		// A new chest takes its data name as its tag, and clients replicate that name.
		placeable.NameTag = placeable.data.name;
		if (gc.net.IsClient) {
			NetOutgoingMessage msg = gc.net.CreateMessage (NetRef.msgplaceable);
			msg.Write((byte)ChestMessage.Rename);
			msg.Write(placeable.NameTag);
			placeable.SendMessage(msg, true);
		}
	}

	public override string GetHoverText()
	{
		return placeable.NameTag;
	}
}
