using System.Collections.Generic;
using CommonEOS;
using Lidgren.Network;
using UnityEngine;

/// <summary>
/// The game's network object (gc.net). In single player it is neither client nor server and
/// nothing is sent. A host (Host: a Server on 127.0.0.1) keeps a ClientInfo for each connection,
/// with the player it made for it and the NetworkObserver that streams it the world; a client
/// (ConnectServer) waits in the menu world (id 1) until the host's world comes, then builds it
/// from the chunks it is sent. Messages are read on the main thread and handled here by type.
/// </summary>
public class ENet
{
	public static ENet i;

	public bool IsClient;
	public bool IsServer;
	public bool IsConnected;
	public ChatNet chatNet = new ChatNet();

	public ENet()
	{
		i = this;
	}

	/// <summary>
	/// Joins the host there: the local player waits, loading, in the menu world until the host's
	/// world arrives; if the connection fails or is cancelled first, it is back where it stood.
	/// </summary>
	public void ConnectServer(string host, int port)
	{
		Debug.Log("Connecting to " + host + ":" + port);
		stop();
		IsClient = true;
		if(EGame.i != null) {
			if(EGame.i.getLocalPlayer() != null) {
				leftAt = EGame.i.getLocalPlayer().pos;
			}
			EGame.i.EnterWorld(new EdgeDynamicWorld(1, WorldNetChunk.Size, WorldNetChunk.Size), Vector2.zero);
		}
		peer = new Client(host, port, onNetEvent);
	}

	/// <summary>Ends the connection (or the hosting) and forgets what the network held.</summary>
	public void stop()
	{
		bool back = IsClient && sessionID < 0 && EGame.i != null && EGame.i.getOverworld() != null;
		Peer stopping = peer;
		peer = null;
		if(stopping != null) {
			stopping.stop();
		}
		IsClient = false;
		IsServer = false;
		IsConnected = false;
		sessionID = -1;
		clients.Clear();
		chunks.Clear();
		entities.Clear();
		entityIDs.Clear();
		subjects.Clear();
		if(back) {
			EGame.i.EnterWorld(EGame.i.getOverworld(), leftAt);
			LoadingUI.Close();
		}
	}

	/// <summary>The chunk of the world a client has received there (null: not yet, or single player).</summary>
	public void getWorldNetChunk(float x, float y, int worldID, out WorldNetChunk chunk)
	{
		chunks.TryGetValue(WorldNetChunk.Key(worldID, (int)(x / WorldNetChunk.Size), (int)(y / WorldNetChunk.Size)), out chunk);
	}

	private readonly Dictionary<ushort, INetworkSubject> subjects = new Dictionary<ushort, INetworkSubject>();
	private ushort nextSubjectID = 1;

	/// <summary>Gives the subject the next network id (its info.uniqueID) and keeps it under that id.</summary>
	public void RegisterSubject(INetworkSubject subject)
	{
		subject.info.uniqueID = nextSubjectID++;
		subjects[subject.info.uniqueID] = subject;
	}

	/// <summary>The subject registered under that id, or null.</summary>
	public INetworkSubject GetNetworkSubject(ushort id)
	{
		INetworkSubject subject;
		return subjects.TryGetValue(id, out subject) ? subject : null;
	}

	/// <summary>An empty message (a payload another message wraps, as Placeable.SendMessage does).</summary>
	public NetOutgoingMessage CreateMessage()
	{
		return new NetOutgoingMessage();
	}

	/// <summary>As Lidgren's: the number is the initial capacity, not a byte of the message.</summary>
	public NetOutgoingMessage CreateMessage(int initialCapacity)
	{
		return new NetOutgoingMessage();
	}

	/// <summary>The peer: the host's Server, a client's Client, null in single player.</summary>
	public Peer peer;
	/// <summary>Host: its clients by connection.</summary>
	public readonly Dictionary<NetConnection, ClientInfo> clients = new Dictionary<NetConnection, ClientInfo>();
	/// <summary>Client: the session id the host gave it (-1: none yet).</summary>
	public int sessionID = -1;
	private readonly Dictionary<long, WorldNetChunk> chunks = new Dictionary<long, WorldNetChunk>();
	private readonly Dictionary<ushort, Entity> entities = new Dictionary<ushort, Entity>();
	private readonly Dictionary<Entity, ushort> entityIDs = new Dictionary<Entity, ushort>();
	private ushort nextEntityID = 1;
	private int nextSessionID = 1, frame;
	private Vector2 leftAt;

	/// <summary>Hosts the game on 127.0.0.1:port (0: a free one; one in use throws); returns the port.</summary>
	public int Host(int port)
	{
		stop();
		peer = new Server(port, onNetEvent);
		IsServer = true;
		IsConnected = true;
		return ((Server)peer).Port;
	}

	/// <summary>The registered subjects.</summary>
	public IEnumerable<INetworkSubject> Subjects
	{
		get { return subjects.Values; }
	}

	/// <summary>
	/// Each frame: the host's observers stream their clients' views; a joined client tells where its
	/// player is, ten times a second.
	/// </summary>
	public void Update()
	{
		if(IsServer) {
			foreach(ClientInfo client in new List<ClientInfo>(clients.Values)) {
				if(client.observer != null) {
					client.observer.Update();
				}
			}
		}
		PlayerEntity local = EGame.i != null ? EGame.i.getLocalPlayer() : null;
		if(IsClient && sessionID >= 0 && local != null && ++frame % 6 == 0) {
			NetOutgoingMessage msg = Message(NetworkPacketType.PlayerState);
			msg.Write(local.pos.x);
			msg.Write(local.pos.y);
			msg.Write(local.vel.x);
			msg.Write(local.vel.y);
			msg.Write(local.flip);
			msg.Write(local.GetTargetPosition().x);
			msg.Write(local.GetTargetPosition().y);
			msg.Write(local.Container.GetHeldItem().TangibleGUID ?? "");
			SendToServer(msg, false);
		}
	}

	/// <summary>A game message of that type (its first byte).</summary>
	public NetOutgoingMessage Message(NetworkPacketType type)
	{
		NetOutgoingMessage msg = new NetOutgoingMessage();
		msg.Write((byte)type);
		return msg;
	}

	public void SendToServer(NetOutgoingMessage msg, bool reliable)
	{
		Client client = peer as Client;
		if(IsClient && IsConnected && client != null) {
			client.Send(msg, client.serverConnection, reliable);
		}
	}

	public void SendTo(ClientInfo client, NetOutgoingMessage msg, bool reliable)
	{
		if(IsServer && client != null && peer != null) {
			peer.Send(msg, client.connection, reliable);
		}
	}

	/// <summary>Host: to each joined player in that world but one.</summary>
	public void SendToWorld(int worldID, NetOutgoingMessage msg, bool reliable, ClientInfo except = null)
	{
		foreach(ClientInfo client in clients.Values) {
			PlayerEntity player = client.getTag<PlayerEntity>();
			if(client != except && player != null && player.currentWorld != null && player.currentWorld.worldID == worldID) {
				SendTo(client, msg, reliable);
			}
		}
	}

	/// <summary>Host: the client whose player that is, or null.</summary>
	public ClientInfo ClientOf(PlayerEntity player)
	{
		foreach(ClientInfo client in clients.Values) {
			if(player != null && client.userTag == player) {
				return client;
			}
		}
		return null;
	}

	/// <summary>The entity's network id: the host gives one at the first asking; a client knows those the host sent (0: none).</summary>
	public ushort EntityID(Entity entity)
	{
		ushort id;
		if(!entityIDs.TryGetValue(entity, out id) && IsServer) {
			id = nextEntityID++;
			SetEntity(id, entity);
		}
		return id;
	}

	public Entity GetEntity(ushort id)
	{
		Entity entity;
		return entities.TryGetValue(id, out entity) ? entity : null;
	}

	/// <summary>Keeps the entity under that id (null forgets the id).</summary>
	public void SetEntity(ushort id, Entity entity)
	{
		Entity old = GetEntity(id);
		if(old != null) {
			entityIDs.Remove(old);
		}
		entities.Remove(id);
		if(entity != null) {
			entities[id] = entity;
			entityIDs[entity] = id;
		}
	}

	/// <summary>Sends a subject's message: a client's to the host, the host's to the clients it has described the subject to.</summary>
	public void SendSubjectMessage(INetworkSubject subject, bool reliable, NetOutgoingMessage payload)
	{
		NetOutgoingMessage msg = Message(NetworkPacketType.Subject);
		msg.Write(subject.info.uniqueID);
		msg.Write(payload);
		SendToServer(msg, reliable);
		foreach(ClientInfo client in clients.Values) {
			if(client.observer != null && client.observer.Knows(subject)) {
				SendTo(client, msg, reliable);
			}
		}
	}

	/// <summary>
	/// Sends a placeable script's message: a client's to the host (relay: the host passes it on to
	/// the other players in that world), the host's to the players in the placeable's world.
	/// </summary>
	public void SendPlaceableMessage(Placeable placeable, NetOutgoingMessage payload, bool relay)
	{
		NetOutgoingMessage msg = Message(NetworkPacketType.Placeable);
		msg.Write(placeable.world.worldID);
		msg.Write((ushort)placeable.area[0].x);
		msg.Write((ushort)placeable.area[0].y);
		msg.Write(relay);
		msg.WritePadBits();
		msg.Write(payload);
		SendToServer(msg, true);
		if(IsServer) {
			SendToWorld(placeable.world.worldID, msg, true);
		}
	}

	/// <summary>Host: the state of a predefined event of a world, to that client or (null) to the players of the world.</summary>
	public void SendEventState(PredefinedEvent evt, ClientInfo to)
	{
		NetOutgoingMessage msg = Message(NetworkPacketType.EventState);
		msg.Write(evt.world.worldID);
		msg.Write((ushort)evt.world.predefinedEventManager.events.IndexOf(evt));
		msg.Write(evt.stage);
		msg.Write(evt.complete);
		msg.WritePadBits();
		if(evt.IsRunning()) {
			evt.script.OnSendStatePacket(evt, msg);
		}
		if(to != null) {
			SendTo(to, msg, true);
		} else {
			SendToWorld(evt.world.worldID, msg, true);
		}
	}

	/// <summary>Host: a tile of a world changed, to the players of that world.</summary>
	public void SendTile(int worldID, int x, int y, bool foreground, ushort tile)
	{
		if(!IsServer) {
			return;
		}
		NetOutgoingMessage msg = Message(NetworkPacketType.Tile);
		msg.Write(worldID);
		msg.Write((ushort)x);
		msg.Write((ushort)y);
		msg.Write(foreground);
		msg.WritePadBits();
		msg.Write(tile);
		SendToWorld(worldID, msg, true);
	}

	/// <summary>Host: a placeable was placed (added) or removed, to the players of its world.</summary>
	public void SendPlaceableChange(Placeable placeable, bool added)
	{
		if(!IsServer || placeable.world == null) {
			return;
		}
		NetOutgoingMessage msg = Message(NetworkPacketType.Placed);
		msg.Write(added);
		msg.WritePadBits();
		msg.Write(placeable.world.worldID);
		WorldNetChunk.WritePlaceable(msg, placeable);
		SendToWorld(placeable.world.worldID, msg, true);
	}

	/// <summary>Host: registers a subject of one player (a quest) and describes it to that player's client alone.</summary>
	public void RegisterSubject(INetworkSubject subject, PlayerEntity owner)
	{
		RegisterSubject(subject);
		ClientInfo client = ClientOf(owner);
		if(client != null && client.observer != null) {
			client.observer.Describe(subject, owner.currentWorld);
		}
	}

	/// <summary>Host: an entity's own message, to the clients that see it.</summary>
	public void SendEntityMessage(Entity entity, NetOutgoingMessage payload, bool reliable)
	{
		if(!IsServer) {
			return;
		}
		NetOutgoingMessage msg = NetworkObserver.EntityMessage(NetworkObserver.Said, EntityID(entity));
		msg.Write(payload);
		foreach(ClientInfo client in clients.Values) {
			if(client.observer != null && client.observer.Knows(entity)) {
				SendTo(client, msg, reliable);
			}
		}
	}

	private void onNetEvent(NetworkEvent evt)
	{
		ClientInfo from = null;
		if(IsServer && evt.senderConnection != null) {
			clients.TryGetValue(evt.senderConnection, out from);
		}
		PlayerEntity player = from != null ? from.getTag<PlayerEntity>() : null;
		NetIncomingMessage msg = evt.message;
		// A host hears only a connection's Join until it has made that client's player.
		if(IsServer && player == null && evt.type > NetworkPacketType.Join) {
			return;
		}
		switch(evt.type) {
			case NetworkPacketType.Connect:
				if(IsServer) {
					clients[evt.senderConnection] = new ClientInfo { connection = evt.senderConnection, sessionID = nextSessionID++ };
				} else if(IsClient) {
					IsConnected = true;
					NetOutgoingMessage join = Message(NetworkPacketType.Join);
					join.Write(EGame.i.getLocalPlayer() != null ? EGame.i.getLocalPlayer().name : "Player");
					SendToServer(join, true);
				}
				break;
			case NetworkPacketType.Disconnect:
				string reason = msg.ReadString();
				if(IsClient) {
					Debug.Log("Disconnected from the server: " + reason);
					stop();
				} else if(from != null) {
					clients.Remove(evt.senderConnection);
					if(player != null) {
						player.Container.SetActiveChest(null);
						if(player.currentWorld != null) {
							player.currentWorld.removeEntity(player);
						}
						Debug.Log(player.name + " left (session " + from.sessionID + ")");
					}
				}
				break;
			case NetworkPacketType.Join:
				if(from != null && player == null) {
					Join(from, msg.ReadString());
				}
				break;
			case NetworkPacketType.Welcome:
				Welcomed(msg);
				break;
			case NetworkPacketType.Chunk:
				WorldNetChunk chunk = WorldNetChunk.Read(msg, EGame.i.getCurrentWorld());
				if(chunk != null) {
					chunks[WorldNetChunk.Key(chunk.worldID, chunk.x, chunk.y)] = chunk;
				}
				break;
			case NetworkPacketType.SubjectInit:
				SubjectInit(evt);
				break;
			case NetworkPacketType.Subject:
				INetworkSubject subject = GetNetworkSubject(msg.ReadUInt16());
				if(subject != null) {
					subject.ReceivePacket(SubjectEvent.Message, evt);
				}
				break;
			case NetworkPacketType.Entity:
				NetworkObserver.Receive(msg);
				break;
			case NetworkPacketType.Placeable:
				OnPlaceableMessage(msg, from, player);
				break;
			case NetworkPacketType.PlayerState:
				player.pos = new Vector2(msg.ReadFloat(), msg.ReadFloat());
				player.vel = new Vector2(msg.ReadFloat(), msg.ReadFloat());
				player.flip = msg.ReadBoolean();
				player.aim = new Vector2(msg.ReadFloat(), msg.ReadFloat());
				player.Container.heldByClient = new Item { TangibleGUID = msg.ReadString(), Charges = 1 };
				break;
			case NetworkPacketType.PlayerAction:
				PlayerNetwork.Receive(player, msg);
				break;
			case NetworkPacketType.PlayerLink:
				PlayerLink.Receive(msg);
				break;
			case NetworkPacketType.Chat:
				chatNet.Receive(player, msg);
				break;
			case NetworkPacketType.EventState:
				EdgeDynamicWorld current = EGame.i.getCurrentWorld();
				int eventWorld = msg.ReadInt32(), index = msg.ReadUInt16(), stage = msg.ReadInt32();
				bool complete = msg.ReadBoolean();
				msg.ReadPadBits();
				if(current != null && current.worldID == eventWorld && index < current.predefinedEventManager.events.Count) {
					current.predefinedEventManager.events[index].ReceiveState(stage, complete, msg);
				}
				break;
			case NetworkPacketType.Tile:
				EdgeDynamicWorld tiles = EGame.i.getCurrentWorld();
				int tileWorld = msg.ReadInt32(), x = msg.ReadUInt16(), y = msg.ReadUInt16();
				bool foreground = msg.ReadBoolean();
				msg.ReadPadBits();
				TerrainType tile = (TerrainType)msg.ReadUInt16();
				if(tiles != null && tiles.worldID == tileWorld && foreground) {
					tiles.SetForeground(x, y, tile);
				} else if(tiles != null && tiles.worldID == tileWorld) {
					tiles.SetBackground(x, y, tile);
				}
				break;
			case NetworkPacketType.Placed:
				EdgeDynamicWorld placed = EGame.i.getCurrentWorld();
				bool added = msg.ReadBoolean();
				msg.ReadPadBits();
				if(placed != null && placed.worldID == msg.ReadInt32()) {
					WorldNetChunk.ReadPlaceable(msg, placed, added);
				}
				break;
		}
	}

	/// <summary>Host: makes the client's player at the overworld's spawn point and welcomes it there.</summary>
	private void Join(ClientInfo client, string name)
	{
		EdgeOverworld world = EGame.i.getOverworld();
		PlayerEntity player = new PlayerEntity(world, false);
		player.name = name;
		// Its place is the client's to tell (PlayerState).
		player.ignorePhysics = true;
		player.pos = world.spawnPoint;
		world.addEntity(player);
		world.players.Add(player);
		client.userTag = player;
		client.approved = true;
		client.observer = new NetworkObserver(client);
		Welcome(new ClientConnect { worldID = (ushort)world.worldID, info = client });
		Debug.Log(name + " joined (session " + client.sessionID + ")");
	}

	/// <summary>Host: the session id, the header of the client's world (as a world file has it) and where its player stands.</summary>
	private void Welcome(ClientConnect join)
	{
		PlayerEntity player = join.info.getTag<PlayerEntity>();
		EdgeDynamicWorld world = player.currentWorld;
		var header = new Dictionary<string, object> {
			{ "id", (int)join.worldID }, { "name", world.name },
			{ "width", world.width }, { "height", world.height }, { "spawn", new double[] { world.spawnPoint.x, world.spawnPoint.y } },
			{ "allowJetpacks", world.allowJetpacks }, { "allowDropItems", world.allowDropItems },
			{ "events", world.predefinedEventManager.events.ConvertAll(e => new Dictionary<string, object> { { "guid", e.data.guid }, { "x", e.position.x }, { "y", e.position.y } }) },
		};
		NetOutgoingMessage msg = Message(NetworkPacketType.Welcome);
		msg.Write(join.info.sessionID);
		msg.Write(LitJson.JsonMapper.ToJson(header));
		msg.Write(player.pos.x);
		msg.Write(player.pos.y);
		SendTo(join.info, msg, true);
	}

	/// <summary>Client: enters the host's world, empty until its chunks come.</summary>
	private void Welcomed(NetIncomingMessage msg)
	{
		sessionID = msg.ReadInt32();
		LitJson.JsonData header = LitJson.JsonMapper.ToObject(msg.ReadString());
		EdgeOverworld world = new EdgeOverworld();
		world.LoadJson(header, EGame.i.getDatabase());
		chunks.Clear();
		entities.Clear();
		entityIDs.Clear();
		subjects.Clear();
		float x = msg.ReadFloat();
		EGame.i.EnterWorld(world, new Vector2(x, msg.ReadFloat()));
		Debug.Log("Joined " + world.name + " (session " + sessionID + ")");
	}

	/// <summary>
	/// Client: a subject the host describes. One not known yet is made by its type id: the world's
	/// NPCManager (26) or an NPC (27) of the data guid its description starts with; a quest (0) is
	/// the local player's of that guid.
	/// </summary>
	private void SubjectInit(NetworkEvent evt)
	{
		NetIncomingMessage msg = evt.message;
		byte type = msg.ReadByte();
		ushort id = msg.ReadUInt16();
		int worldID = msg.ReadInt32();
		INetworkSubject subject = GetNetworkSubject(id);
		EdgeOverworld world = EGame.i.getOverworld();
		if(subject == null && world != null && world.worldID == worldID) {
			if(type == 26) {
				subject = world.npcManager;
			} else if(type == 27) {
				int at = msg.Position;
				NPCData data = EGame.i.getDatabase().getTangible<NPCData>(msg.ReadString());
				msg.Position = at;
				subject = data != null ? EGame.i.getNPCFactory().Create(data, world, 0, 0) : null;
			} else if(type == 0) {
				subject = EGame.i.getLocalPlayer().Stats.quests.GetActiveQuest(msg.ReadString());
			}
			if(subject == null) {
				Debug.LogError("Network: no subject of type " + type + " in world " + worldID);
				return;
			}
			subject.info.uniqueID = id;
			subjects[id] = subject;
		}
		if(subject != null) {
			subject.ReceivePacket(SubjectEvent.Initialize, evt);
		}
	}

	/// <summary>A placeable's message (see SendPlaceableMessage): its script reads it; the host passes a relayed one on.</summary>
	private void OnPlaceableMessage(NetIncomingMessage msg, ClientInfo from, PlayerEntity player)
	{
		int worldID = msg.ReadInt32();
		int x = msg.ReadUInt16(), y = msg.ReadUInt16();
		bool relay = msg.ReadBoolean();
		msg.ReadPadBits();
		EdgeDynamicWorld world = player != null ? player.currentWorld : EGame.i.getCurrentWorld();
		Placeable placeable = world != null && world.worldID == worldID ? world.placeableLayer.GetPlaceable(x, y) : null;
		if(placeable == null || placeable.script == null) {
			return;
		}
		placeable.script.OnReceiveMessage(msg);
		if(from != null && relay) {
			NetOutgoingMessage copy = new NetOutgoingMessage();
			copy.Write(msg.Data, 0, msg.LengthBytes);
			SendToWorld(worldID, copy, true, from);
		}
	}
}

