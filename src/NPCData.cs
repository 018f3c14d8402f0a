using LitJson;

/// <summary>
/// An NPC: its script (behaviour, in Factory "NPCs"), the placeable it stands at, its states (the
/// first is where it starts), and its dialogue: the Conversation class (Factory "Dialog") and the
/// nodes (see Conversation).
/// </summary>
[FactoryAttribute("Tangibles", "npc")]
public class NPCData : TangibleData
{
	public string behaviour = string.Empty;
	public string anchorPlaceableGUID = string.Empty;
	public string[] states = new string[0];
	public string conversation = "Conversation";
	public JsonData dialogue;

	public NPCData(JsonData data) : base(data)
	{
		string text;
		if(getString(data, "behaviour", out text)) {
			behaviour = text;
		}
		if(getString(data, "anchorPlaceableGUID", out text)) {
			anchorPlaceableGUID = text;
		}
		if(getString(data, "conversation", out text)) {
			conversation = text;
		}
		if(data.Keys.Contains("states") && data["states"].IsArray) {
			states = new string[data["states"].Count];
			for(int i = 0; i < states.Length; i++) {
				states[i] = (string)data["states"][i];
			}
		}
		if(data.Keys.Contains("dialogue")) {
			dialogue = data["dialogue"];
		}
	}
}
