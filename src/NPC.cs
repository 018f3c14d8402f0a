using UnityEngine;

/// <summary>
/// A character of the world, made by NPCFactory through the world's spawnEntity. It stands at its
/// anchor placeable, is in one of its data's states, keeps flags (keys under FlagNPCPrefix in
/// customData; NPCManager saves both), speaks ambient chat lines, and opens its dialogue when a
/// player uses it while it is visible. Its script gets the entity's hooks.
/// </summary>
[FactoryAttribute("Entities", "6")]
public class NPC : Entity, INetworkSubject
{
	/// <summary>The prefix of the flags dialogue scripts set (SetFlag("x") keeps the key "speech_x").</summary>
	public static string FlagNPCPrefix = "speech_";

	public new NPCData data
	{
		get { return base.data as NPCData; }
	}

	public ScriptedEntityBehaviour script;
	public CustomData customData = new CustomData();
	public Speech Chat;

	private readonly NetworkSubjectInfo _info = new NetworkSubjectInfo();
	private Placeable anchor;
	private int stateIndex, sentState = -1;
	private bool sentVisible = true;

	/// <summary>settings: a ScriptedEntitySettings with its NPCData and script (or none).</summary>
	public NPC(object settings)
	{
		ScriptedEntitySettings entitySettings = (ScriptedEntitySettings)settings;
		base.data = entitySettings.data;
		script = entitySettings.script;
		entityTypeID = EntityType.npc;
		name = data.name;
		size = new Vector2(1f, 2f);
		ignoreTerrain = true;
		gravityFactor = 0f;
		Chat = new Speech(this);
		if(script != null) {
			script.scriptedEntity = this;
			script.init();
		}
	}

	public NetworkSubjectInfo info
	{ get { return _info; } }

	public byte SubjectTypeID
	{ get { return 27; } }

	public int SubjectChannelID
	{ get { return 1; } }

	/// <summary>Its description (Initialize): its data guid (first: a client makes the NPC by it), place, state index and visibility.</summary>
	public void CreatePacket(SubjectEvent eventType, NetworkEvent evt)
	{
		if(eventType == SubjectEvent.Initialize) {
			evt.message.Write(data.guid);
			evt.message.Write(pos.x);
			evt.message.Write(pos.y);
			evt.message.Write((byte)stateIndex);
			evt.message.Write((byte)(visible ? 1 : 0));
		}
	}

	/// <summary>Its description, or its message: the state index and visibility the host sends when they change (update).</summary>
	public void ReceivePacket(SubjectEvent eventType, NetworkEvent evt)
	{
		if(eventType == SubjectEvent.Initialize) {
			evt.message.ReadString();
			pos = new Vector2(evt.message.ReadFloat(), evt.message.ReadFloat());
		}
		SetStateIndex(evt.message.ReadByte());
		visible = evt.message.ReadByte() != 0;
	}

	public void OnDisconnected()
	{
	}

	public override void update()
	{
		if(script != null) {
			script.update();
		}
		if(gc.net.IsServer && (stateIndex != sentState || visible != sentVisible)) {
			sentState = stateIndex;
			sentVisible = visible;
			Lidgren.Network.NetOutgoingMessage msg = gc.net.CreateMessage();
			msg.Write((byte)stateIndex);
			msg.Write((byte)(visible ? 1 : 0));
			info.SendSubjectMessage(this, true, msg);
		}
	}

	public override void draw()
	{
		if(visible && script != null) {
			script.draw();
		}
	}

	public override void kill()
	{
		if(script != null) {
			script.onKill();
		}
		base.kill();
	}

	/// <summary>A player used the NPC: its script hears of it and its dialogue opens (Factory "Dialog", data.conversation).</summary>
	public override void Activate(PlayerEntity activator)
	{
		if(!visible) {
			return;
		}
		NPCScript npcScript = script as NPCScript;
		if(npcScript != null) {
			npcScript.OnActivated(activator);
		}
		Conversation conversation = Factory.Create<Conversation>("Dialog", data.conversation) ?? new Conversation();
		conversation.Start(this, activator);
	}

	public void ActivateSpecial(string option, PlayerEntity player)
	{
		NPCScript npcScript = script as NPCScript;
		if(npcScript != null) {
			npcScript.ActivateSpecial(option, player);
		}
	}

	public Placeable GetAnchor()
	{
		return anchor;
	}

	/// <summary>Moves the NPC to the middle of the placeable; its script may then place it otherwise (OnAnchored).</summary>
	public void SetAnchor(Placeable placeable)
	{
		anchor = placeable;
		if(placeable == null) {
			return;
		}
		pos = placeable.Middle;
		NPCScript npcScript = script as NPCScript;
		if(npcScript != null) {
			npcScript.OnAnchored(placeable);
		}
	}

	public int GetStateIndex()
	{
		return stateIndex;
	}

	/// <summary>An index its data has no state for is ignored.</summary>
	public void SetStateIndex(int index)
	{
		if(index >= 0 && index < data.states.Length) {
			stateIndex = index;
		}
	}

	/// <summary>The name of its state; null when its data names no states.</summary>
	public string GetState()
	{
		return stateIndex < data.states.Length ? data.states[stateIndex] : null;
	}

	/// <summary>False (and no change) when its data has no such state.</summary>
	public bool SetState(string state)
	{
		int index = System.Array.IndexOf(data.states, state);
		if(index < 0) {
			return false;
		}
		stateIndex = index;
		return true;
	}

	/// <summary>Sets the key in customData, or removes it.</summary>
	public void SetFlag(string key, bool on)
	{
		if(on) {
			customData.set(key, true);
		} else {
			customData._data.Remove(key);
		}
	}

	public void GoInvisible()
	{
		visible = false;
	}

	public void GoVisible()
	{
		visible = true;
	}

	/// <summary>The NPC's chat: a line spoken shows in the game's chat as "Name: line".</summary>
	public class Speech
	{
		private readonly NPC npc;
		public string lastLine;

		public Speech(NPC npc)
		{
			this.npc = npc;
		}

		public void Speak(string line)
		{
			lastLine = line;
			if(UIManager.v != null) {
				UIManager.ChatPrint(npc.name + ": " + line);
			}
		}
	}
}
