using LitJson;

/// <summary>
/// An ambient chat: its lines ("entries": [{"speakerGUID", "speakerLine", "delay"}]), a priority
/// (250: merchant_fineous's call, spoken until his renewal), repeatTime (seconds before it may be
/// spoken again) and check (a script that must give true for it to be spoken; empty: always).
/// </summary>
[FactoryAttribute("Tangibles", "npcchat")]
public class NPCChatData : TangibleData
{
	public int priority;
	public long repeatTime;
	public string check = string.Empty;
	public ChatEntry[] entries = new ChatEntry[0];
	/// <summary>When it was last picked, in whole seconds.</summary>
	public long lastSpokenTime;

	public NPCChatData(JsonData data) : base(data)
	{
		int value;
		getInt(data, "priority", out priority);
		if(getInt(data, "repeatTime", out value)) {
			repeatTime = value;
		}
		string text;
		if(getString(data, "check", out text)) {
			check = text;
		}
		if(data.Keys.Contains("entries") && data["entries"].IsArray) {
			entries = new ChatEntry[data["entries"].Count];
			for(int i = 0; i < entries.Length; i++) {
				JsonData entryData = data["entries"][i];
				entries[i] = new ChatEntry();
				getString(entryData, "speakerGUID", out entries[i].speakerGUID);
				getString(entryData, "speakerLine", out entries[i].speakerLine);
				getFloat(entryData, "delay", out entries[i].delay);
			}
		}
	}
}
