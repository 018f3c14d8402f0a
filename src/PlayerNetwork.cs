using Lidgren.Network;
using UnityEngine;

/// <summary>
/// What a client tells the server about its player. Single player sends nothing: each call does
/// nothing unless gc.net.IsClient. Each is a PlayerAction message (the action, then its values);
/// the host does it with the client's player there (Receive).
/// </summary>
public class PlayerNetwork
{
	private enum Action : byte { Button, ActivateEntity, ActivatePlaceable, TriggerPlaceable, Kit, Drop, QuestEvent, Research, AbortQuest, CloseChest,
		Tool, Place, Retrieve, ChestDrop, ChestTake, ChestPut, Converse, TakeQuest }

	private readonly PlayerEntity player;

	public PlayerNetwork(PlayerEntity player)
	{
		this.player = player;
	}

	private static bool Sending
	{
		get { return gc.net != null && gc.net.IsClient; }
	}

	private static NetOutgoingMessage Start(Action action)
	{
		NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.PlayerAction);
		msg.Write((byte)action);
		return msg;
	}

	/// <summary>A trigger went down or up (right: the right trigger; up: released).</summary>
	public void SendButtonState(bool right, bool up)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.Button);
		msg.Write(right);
		msg.Write(up);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>An NPC goes by its subject id, another entity by the id the host gave it.</summary>
	public void ActivateEntity(EoSEntity entity)
	{
		if (!Sending)
			return;
		INetworkSubject subject = entity as INetworkSubject;
		NetOutgoingMessage msg = Start(Action.ActivateEntity);
		msg.Write(subject != null);
		msg.WritePadBits();
		msg.Write(subject != null ? subject.info.uniqueID : entity is Entity ? ENet.i.EntityID((Entity)entity) : (ushort)0);
		ENet.i.SendToServer(msg, true);
	}

	public void ActivatePlaceable(ushort x, ushort y)
	{
		if (!Sending)
			return;
		SendTile(Start(Action.ActivatePlaceable), x, y);
	}

	public void TriggerPlaceable(ushort x, ushort y)
	{
		if (!Sending)
			return;
		SendTile(Start(Action.TriggerPlaceable), x, y);
	}

	/// <summary>The player closed the chest at that tile of that world.</summary>
	public void CloseChest(ushort x, ushort y, int worldID)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.CloseChest);
		msg.Write(worldID);
		SendTile(msg, x, y);
	}

	private static void SendTile(NetOutgoingMessage msg, ushort x, ushort y)
	{
		msg.Write(x);
		msg.Write(y);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>An action with one number (nothing unless a client).</summary>
	private static void SendValue(Action action, int value)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(action);
		msg.Write(value);
		ENet.i.SendToServer(msg, true);
	}

	public void ActivateKit(int index)
	{
		SendValue(Action.Kit, index);
	}

	/// <summary>The item is dropped at that world position.</summary>
	public void DropItem(float x, float y, Item item)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.Drop);
		msg.Write(x);
		msg.Write(y);
		WriteItem(msg, item);
		ENet.i.SendToServer(msg, true);
	}

	public void SendQuestUIEvent(QuestGameEvent evt)
	{
		SendValue(Action.QuestEvent, (int)evt);
	}

	public void AddResearchXP(KnowledgeCategory category, uint amount)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.Research);
		msg.Write((int)category);
		msg.Write(amount);
		ENet.i.SendToServer(msg, true);
	}

	public void AbortQuest(string questGUID)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.AbortQuest);
		msg.Write(questGUID);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>A message of the tool in hand to the host's copy of it.</summary>
	public void ToolMessage(NetOutgoingMessage payload)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.Tool);
		msg.Write(payload);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>The player places the placeable of that guid with its top-left tile there.</summary>
	public void PlacePlaceable(string guid, int x, int y)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.Place);
		msg.Write(guid);
		SendTile(msg, (ushort)x, (ushort)y);
	}

	/// <summary>The player takes back the placeable at that tile (the host removes it and gives its item).</summary>
	public void RetrievePlaceable(ushort x, ushort y)
	{
		if (!Sending)
			return;
		SendTile(Start(Action.Retrieve), x, y);
	}

	/// <summary>An item of the open chest's window was dragged: both slots' ids and items (the host takes the chest's from its own).</summary>
	public void ChestDrop(ItemSlot source, ItemSlot target)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.ChestDrop);
		foreach (ItemSlot slot in new[] { source, target })
		{
			msg.Write(slot.id);
			WriteItem(msg, slot.Item);
		}
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>The player took the item of the open chest's slot of that index into its inventory (take all, quick equip).</summary>
	public void ChestTake(int index)
	{
		SendValue(Action.ChestTake, index);
	}

	/// <summary>The player put the item from its inventory into the open chest (quick equip).</summary>
	public void ChestPut(Item item)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.ChestPut);
		WriteItem(msg, item);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>An item as every message carries it: what Item.Flush writes, its byte count first (see ReadItem).</summary>
	public static void WriteItem(NetOutgoingMessage msg, Item item)
	{
		var data = new System.IO.MemoryStream();
		using (var writer = new System.IO.BinaryWriter(data))
			item.Flush(writer);
		byte[] bytes = data.ToArray();
		msg.Write(bytes.Length);
		msg.Write(bytes);
	}

	public static Item ReadItem(NetIncomingMessage msg)
	{
		return Item.Load(new System.IO.BinaryReader(new System.IO.MemoryStream(msg.ReadBytes(msg.ReadInt32()))));
	}

	/// <summary>Host: the player holds the open chest (its moves in it count).</summary>
	private static bool HoldsOpenChest(PlayerEntity player)
	{
		return player.Container.openChest != null && player.Container.openChest.Opener == player;
	}

	/// <summary>The dialogue's option of that index was chosen (-1: the dialogue was closed).</summary>
	public void Converse(int index)
	{
		SendValue(Action.Converse, index);
	}

	public void TakeQuest(string guid, int seed)
	{
		if (!Sending)
			return;
		NetOutgoingMessage msg = Start(Action.TakeQuest);
		msg.Write(guid);
		msg.Write(seed);
		ENet.i.SendToServer(msg, true);
	}

	/// <summary>Host: the slot of that id of the player's open chest or inventory (the client's item put in the inventory's), or null.</summary>
	private static ItemSlot HostSlot(PlayerEntity player, NetIncomingMessage msg)
	{
		GameSlot id;
		bool known = System.Enum.TryParse(msg.ReadString(), out id);
		Item item = ReadItem(msg);
		int chest = known ? SlotInfo.GetGameSlotIndex(id, SlotInfo.chestSlots) : -1;
		int inventory = known ? SlotInfo.GetGameSlotIndex(id, SlotInfo.inventorySlots) : -1;
		Sack sack = chest >= 0 ? player.Container.openChestSack : inventory >= 0 ? player.Container.inventory : null;
		if (sack == null)
			return null;
		ItemSlot slot = new ItemSlot(id) { sack = sack };
		if (inventory >= 0)
			sack[inventory].Set(item, false);
		slot.SetItem(sack[chest >= 0 ? chest : inventory]);
		return slot;
	}

	/// <summary>Host: does what the client's player did, with that player.</summary>
	public static void Receive(PlayerEntity player, NetIncomingMessage msg)
	{
		EdgeDynamicWorld world = player.currentWorld;
		Action action = (Action)msg.ReadByte();
		switch (action)
		{
			case Action.Button:
				bool right = msg.ReadBoolean(), down = !msg.ReadBoolean();
				if (right)
					player.RightTriggerDown = down;
				else
					player.LeftTriggerDown = down;
				break;
			case Action.ActivateEntity:
				bool subject = msg.ReadBoolean();
				msg.ReadPadBits();
				ushort id = msg.ReadUInt16();
				EoSEntity entity = subject ? ENet.i.GetNetworkSubject(id) as EoSEntity : ENet.i.GetEntity(id);
				if (entity != null)
					entity.Activate(player);
				break;
			case Action.ActivatePlaceable:
			case Action.TriggerPlaceable:
				Placeable placeable = world != null ? world.placeableLayer.GetPlaceable(msg.ReadUInt16(), msg.ReadUInt16()) : null;
				if (placeable != null && action == Action.TriggerPlaceable)
					placeable.Trigger(player);
				else if (placeable != null && placeable.script is Chest && !placeable.IsDisabled && !placeable.CanActivate())
					placeable.script.OnActivate(player); // a chest another holds tells this player it is in use
				else if (placeable != null)
					placeable.Activate(player);
				break;
			case Action.CloseChest:
				int worldID = msg.ReadInt32();
				Placeable at = world != null && world.worldID == worldID ? world.placeableLayer.GetPlaceable(msg.ReadUInt16(), msg.ReadUInt16()) : null;
				Chest chest = at != null ? at.script as Chest : null;
				if (chest != null && chest.Opener == player)
				{
					chest.Opener = null;
					player.Container.SetActiveChest(null);
				}
				break;
			case Action.Kit:
				player.Container.actionSet.Trigger(msg.ReadInt32());
				break;
			case Action.Drop:
				float x = msg.ReadFloat(), y = msg.ReadFloat();
				WorldItem.CreateWorldItem(x, y, world, ReadItem(msg));
				break;
			case Action.QuestEvent:
				player.Stats.quests.SendGameEvent((QuestGameEvent)msg.ReadInt32());
				break;
			case Action.Research:
				KnowledgeCategory category = (KnowledgeCategory)msg.ReadInt32();
				player.Stats.research.AddXP(category, msg.ReadUInt32(), true, null);
				break;
			case Action.AbortQuest:
				Quest quest = player.Stats.quests.GetActiveQuest(msg.ReadString());
				if (quest != null)
					quest.RequestAbortQuest();
				break;
			case Action.Tool:
				Tool tool = player.Container.getActiveTool();
				if (tool != null)
					tool.OnReceiveMessage(msg);
				break;
			case Action.Place:
				PlaceableData data = EGame.i.getDatabase().getTangible<PlaceableData>(msg.ReadString());
				if (world != null)
					world.placeableLayer.PlacePlaceable(data, msg.ReadUInt16(), msg.ReadUInt16(), player);
				break;
			case Action.Retrieve:
				Placeable taken = world != null ? world.placeableLayer.GetPlaceable(msg.ReadUInt16(), msg.ReadUInt16()) : null;
				if (taken != null)
					player.PlaceableManpulator.TargetPlaceable(taken);
				break;
			case Action.ChestDrop:
				ItemSlot from = HostSlot(player, msg), to = HostSlot(player, msg);
				if (from != null && to != null && HoldsOpenChest(player))
					ItemDropRules.OnDrop(from, to);
				if (from != null)
					from.SetItem(null);
				if (to != null)
					to.SetItem(null);
				break;
			case Action.ChestTake:
				int slot = msg.ReadInt32();
				if (HoldsOpenChest(player))
					player.Container.openChestSack[slot].Empty(true);
				break;
			case Action.ChestPut:
				Item put = ReadItem(msg);
				if (HoldsOpenChest(player))
					player.Container.openChestSack.Insert(put, true, true);
				break;
			case Action.Converse:
				int index = msg.ReadInt32();
				if (Conversation.current != null && Conversation.current.player == player && index < 0)
					Conversation.current.End();
				else if (Conversation.current != null && Conversation.current.player == player)
					Conversation.current.Choose(index);
				break;
			case Action.TakeQuest:
				player.Container.billboard.ClickAccept(msg.ReadString(), msg.ReadInt32());
				break;
		}
	}
}
