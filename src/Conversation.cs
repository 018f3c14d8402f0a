using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A player's dialogue with an NPC, made through Factory("Dialog", its data's conversation). The
/// nodes are the data's "dialogue": { "NAME": { "text", "script", "options": [ { "text", "check",
/// "script", "next" } ] } }. It starts at the node named by the NPC's state, else at "start". A
/// node's script runs as it shows, and only the options whose check gives true are offered; a
/// chosen option runs its script, then shows its next node or ends the dialogue. Scripts run in
/// EGame.javaEngine while GlobalHook holds the NPC and the player, so NPCJS's functions act on them.
/// </summary>
[FactoryAttribute("Dialog", "Conversation")]
public class Conversation
{
	/// <summary>The open dialogue, or null.</summary>
	public static Conversation current;

	public NPC npc;
	public PlayerEntity player;
	private readonly List<JsonData> options = new List<JsonData>();

	public virtual void Start(NPC npc, PlayerEntity player)
	{
		if(current != null) {
			current.End();
		}
		this.npc = npc;
		this.player = player;
		current = this;
		GlobalHook.currentConverser = npc;
		GlobalHook.currentPlayer = player;
		string state = npc.GetState();
		Show(state != null && Node(state) != null ? state : "start");
	}

	/// <summary>Picks the index'th option offered (others are ignored).</summary>
	public virtual void Choose(int index)
	{
		if(current != this || index < 0 || index >= options.Count) {
			return;
		}
		JsonData option = options[index];
		Run(Get(option, "script"));
		string next = Get(option, "next");
		if(next != null) {
			Show(next);
		} else {
			End();
		}
	}

	public virtual void End()
	{
		if(current != this) {
			return;
		}
		current = null;
		GlobalHook.currentConverser = null;
		GlobalHook.currentPlayer = null;
		ConversationUIAPI.Close();
	}

	/// <summary>Shows the node; a missing one ends the dialogue.</summary>
	protected void Show(string name)
	{
		JsonData node = Node(name);
		if(node == null) {
			End();
			return;
		}
		Run(Get(node, "script"));
		options.Clear();
		List<string> texts = new List<string>();
		JsonData list = node.Keys.Contains("options") ? node["options"] : null;
		for(int i = 0; list != null && list.IsArray && i < list.Count; i++) {
			string check = Get(list[i], "check");
			if(check == null || Check(check)) {
				options.Add(list[i]);
				texts.Add(Get(list[i], "text"));
			}
		}
		ConversationUIAPI.Show(npc.name, Get(node, "text"), texts.ToArray());
	}

	private JsonData Node(string name)
	{
		JsonData nodes = npc.data.dialogue;
		return nodes != null && nodes.IsObject && nodes.Keys.Contains(name) ? nodes[name] : null;
	}

	private static string Get(JsonData json, string key)
	{
		string value;
		TangibleData.getString(json, key, out value);
		return value;
	}

	private void Run(string script)
	{
		if(string.IsNullOrEmpty(script)) {
			return;
		}
		try {
			EGame.i.javaEngine.Evaluate(script);
		} catch(System.Exception e) {
			Debug.LogError("Dialogue of " + npc.data.guid + ": " + e.Message + "\nScript: " + script);
		}
	}

	/// <summary>A check that fails to run gives false.</summary>
	private bool Check(string check)
	{
		try {
			return EGame.i.javaEngine.Evaluate<bool>(check);
		} catch(System.Exception e) {
			Debug.LogError("Dialogue of " + npc.data.guid + ": " + e.Message + "\nCheck: " + check);
			return false;
		}
	}
}
