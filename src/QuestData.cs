using System.Collections.Generic;
using LitJson;

/// <summary>
/// A task ("quest"): its title and description, its goals, and the items it rewards. A goal counts
/// something up to count; a goal whose guid names a QuestGameEvent counts that event.
/// </summary>
[FactoryAttribute("Tangibles", "quest")]
public class QuestData : TangibleData
{
	public class Goal
	{
		public string guid;
		public int count = 1;
		public string text;
	}

	/// <summary>Run on the player's own side, never by a server.</summary>
	public bool local;
	public bool abortable = true;
	/// <summary>How the quest runs ("" for plain goals; "dialogue" for conversation tasks).</summary>
	public string behaviour = string.Empty;
	/// <summary>GUIDs of the items given (one each) when it is complete.</summary>
	public string[] rewards = new string[0];
	public Goal[] goals = new Goal[0];
	/// <summary>Offered on the billboard.</summary>
	public bool billboard;

	public QuestData(JsonData data) : base(data)
	{
		getBoolean(data, "local", out local);
		bool canAbort;
		if (getBoolean(data, "abortable", out canAbort))
			abortable = canAbort;
		string text;
		if (getString(data, "behaviour", out text) && text != null)
			behaviour = text;
		getBoolean(data, "billboard", out billboard);
		rewards = KnowledgeData.ReadStrings(data, "rewards");
		List<Goal> list = new List<Goal>();
		if (data.Keys.Contains("goals") && data["goals"] != null && data["goals"].IsArray)
		{
			JsonData array = data["goals"];
			for (int i = 0; i < array.Count; i++)
			{
				Goal goal = new Goal();
				getString(array[i], "guid", out goal.guid);
				int count;
				if (getInt(array[i], "count", out count))
					goal.count = count;
				getString(array[i], "text", out goal.text);
				list.Add(goal);
			}
		}
		goals = list.ToArray();
	}

	/// <summary>The title shown for a quest made with that seed.</summary>
	public string GetTitle(int seed)
	{
		return name ?? guid;
	}

	/// <summary>The description shown for a quest made with that seed.</summary>
	public string GetDescription(int seed)
	{
		return desc ?? string.Empty;
	}
}
