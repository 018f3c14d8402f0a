using System.Collections.Generic;
using CommonEOS;
using Lidgren.Network;
using UnityEngine;

/// <summary>
/// The host's view of one client (its ClientInfo.observer). Each frame it sends the next chunk
/// around the client's player that the client lacks; ten times a second, the subjects of the
/// player's world it has not described yet (SubjectInit), and the entities within view of the
/// player (other players, items, creatures): those new to the client, where they are, and those
/// gone, and the player's own health, shield and energy when they changed; the first time, the
/// state of the world's started predefined events. Receive is the client's side: it keeps the
/// entities under the host's ids.
/// </summary>
public class NetworkObserver
{
	/// <summary>Entity message kinds: seen (made on the client), moved, gone, its own message.</summary>
	public const byte Seen = 0, Moved = 1, Gone = 2, Said = 3;
	private const byte KindPlayer = 0, KindItem = 1, KindCreature = 2;
	private const int Every = 6;
	private const float Range = EdgeDynamicWorld.ViewRange * 1.5f;

	private readonly ClientInfo client;
	private readonly HashSet<long> chunksSent = new HashSet<long>();
	private readonly HashSet<INetworkSubject> subjectsSent = new HashSet<INetworkSubject>();
	private readonly Dictionary<Entity, Vector2> seen = new Dictionary<Entity, Vector2>();
	private EdgeDynamicWorld world;
	private int frame;

	public NetworkObserver(ClientInfo client)
	{
		this.client = client;
	}

	public bool Knows(Entity entity)
	{
		return seen.ContainsKey(entity);
	}

	public bool Knows(INetworkSubject subject)
	{
		return subjectsSent.Contains(subject);
	}

	public void Update()
	{
		PlayerEntity player = client.getTag<PlayerEntity>();
		if(player == null || player.currentWorld == null) {
			return;
		}
		if(player.currentWorld != world) {
			world = player.currentWorld;
			frame = 0;
			chunksSent.Clear();
			subjectsSent.Clear();
			seen.Clear();
		}
		SendChunk(player.pos);
		if(++frame % Every != 0) {
			return;
		}
		foreach(INetworkSubject subject in new List<INetworkSubject>(ENet.i.Subjects)) {
			Quest quest = subject as Quest;
			if(quest != null ? quest.owner == player : subject.info.worldID == world.worldID) {
				Describe(subject, world);
			}
		}
		SendEntities(player);
		player.playerLink.SendStats();
		if(frame == Every) {
			foreach(PredefinedEvent evt in world.predefinedEventManager.events) {
				if(evt.stage >= 0) {
					ENet.i.SendEventState(evt, client);
				}
			}
		}
	}

	/// <summary>Sends the client the subject's description (SubjectInit) unless it was sent.</summary>
	public void Describe(INetworkSubject subject, EdgeDynamicWorld at)
	{
		if(at == null || !subjectsSent.Add(subject)) {
			return;
		}
		NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.SubjectInit);
		msg.Write(subject.SubjectTypeID);
		msg.Write(subject.info.uniqueID);
		msg.Write(at.worldID);
		NetworkEvent evt = new NetworkEvent { message = new NetIncomingMessage(new byte[0]) };
		subject.CreatePacket(SubjectEvent.Initialize, evt);
		msg.Write(evt.message);
		ENet.i.SendTo(client, msg, true);
	}

	/// <summary>The first chunk within a chunk's width of pos not sent yet.</summary>
	private void SendChunk(Vector2 pos)
	{
		int size = WorldNetChunk.Size;
		for(int cy = Mathf.Max(0, (int)(pos.y / size) - 1); cy <= (int)(pos.y / size) + 1 && cy * size < world.height; cy++) {
			for(int cx = Mathf.Max(0, (int)(pos.x / size) - 1); cx <= (int)(pos.x / size) + 1 && cx * size < world.width; cx++) {
				if(chunksSent.Add(WorldNetChunk.Key(world.worldID, cx, cy))) {
					ENet.i.SendTo(client, WorldNetChunk.Write(world, cx, cy), true);
					return;
				}
			}
		}
	}

	private void SendEntities(PlayerEntity player)
	{
		List<Entity> near = new List<Entity>();
		foreach(Entity e in world.entities) {
			if(e != player && !e._killed && Kind(e) != 255 && (e.pos - player.pos).sqrMagnitude < Range * Range) {
				near.Add(e);
			}
		}
		foreach(Entity e in near) {
			Vector2 last;
			bool known = seen.TryGetValue(e, out last);
			if(known && !(e is Creature) && (e.pos - last).sqrMagnitude < 0.0001f) {
				continue;
			}
			seen[e] = e.pos;
			ENet.i.SendTo(client, known ? MovedMessage(e) : SeenMessage(e), !known);
		}
		foreach(Entity e in new List<Entity>(seen.Keys)) {
			if(!near.Contains(e)) {
				seen.Remove(e);
				NetOutgoingMessage msg = EntityMessage(Gone, ENet.i.EntityID(e));
				msg.Write(e._killed);
				ENet.i.SendTo(client, msg, true);
			}
		}
	}

	private static byte Kind(Entity e)
	{
		return e is PlayerEntity ? KindPlayer : e is WorldItem ? KindItem : e is Creature && e.data != null ? KindCreature : (byte)255;
	}

	public static NetOutgoingMessage EntityMessage(byte kind, ushort id)
	{
		NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.Entity);
		msg.Write(kind);
		msg.Write(id);
		return msg;
	}

	/// <summary>Its kind and place, then the player's name, the item (PlayerNetwork.WriteItem), or the creature's data guid.</summary>
	private static NetOutgoingMessage SeenMessage(Entity e)
	{
		NetOutgoingMessage msg = EntityMessage(Seen, ENet.i.EntityID(e));
		byte kind = Kind(e);
		msg.Write(kind);
		msg.Write(e.pos.x);
		msg.Write(e.pos.y);
		if(kind == KindPlayer) {
			msg.Write(e.name);
		} else if(kind == KindItem) {
			PlayerNetwork.WriteItem(msg, ((WorldItem)e).item);
		} else {
			msg.Write(e.data.guid);
		}
		return msg;
	}

	/// <summary>Place, velocity, facing and health, then a creature script's own update.</summary>
	private static NetOutgoingMessage MovedMessage(Entity e)
	{
		NetOutgoingMessage msg = EntityMessage(Moved, ENet.i.EntityID(e));
		msg.Write(e.pos.x);
		msg.Write(e.pos.y);
		msg.Write(e.vel.x);
		msg.Write(e.vel.y);
		msg.Write(e.flip);
		msg.WritePadBits();
		msg.Write(e.health);
		Creature creature = e as Creature;
		if(creature != null && creature.script != null) {
			creature.script.BaseCreature_OnCreateUpdate(msg);
		}
		return msg;
	}

	/// <summary>Client: an entity message of the host.</summary>
	public static void Receive(NetIncomingMessage msg)
	{
		byte op = msg.ReadByte();
		ushort id = msg.ReadUInt16();
		Entity e = ENet.i.GetEntity(id);
		EdgeDynamicWorld world = EGame.i.getCurrentWorld();
		if(op == Seen) {
			if(e != null && e.currentWorld != null) {
				e.currentWorld.removeEntity(e);
			}
			byte kind = msg.ReadByte();
			Vector2 pos = new Vector2(msg.ReadFloat(), msg.ReadFloat());
			e = null;
			if(kind == KindPlayer) {
				e = new PlayerEntity(world, false) { name = msg.ReadString(), ignorePhysics = true };
				world.addEntity(e);
			} else if(kind == KindItem) {
				e = WorldItem.CreateWorldItem(pos.x, pos.y, world, PlayerNetwork.ReadItem(msg));
			} else {
				CreatureData data = EGame.i.getDatabase().getTangible<CreatureData>(msg.ReadString());
				e = data != null ? EGame.i.getCreatureFactory().Create(data, world, pos.x, pos.y, false) : null;
			}
			if(e != null) {
				e.pos = pos;
			}
			ENet.i.SetEntity(id, e);
		} else if(e == null) {
			return;
		} else if(op == Moved) {
			e.pos = new Vector2(msg.ReadFloat(), msg.ReadFloat());
			e.vel = new Vector2(msg.ReadFloat(), msg.ReadFloat());
			e.flip = msg.ReadBoolean();
			msg.ReadPadBits();
			e.health = msg.ReadInt32();
			Creature creature = e as Creature;
			if(creature != null && creature.script != null) {
				creature.script.BaseCreature_OnReceiveUpdate(msg);
			}
		} else if(op == Gone) {
			ENet.i.SetEntity(id, null);
			if(msg.ReadBoolean()) {
				e.kill();
			} else if(e.currentWorld != null) {
				e.currentWorld.removeEntity(e);
			}
		} else if(op == Said && e is Creature && ((Creature)e).script != null) {
			((Creature)e).script.BaseCreature_OnReceiveMessage(msg);
		}
	}
}
