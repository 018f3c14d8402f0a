using UnityEngine;

/// <summary>
/// The quest of a rift (or of an event like it): the rift (or pod) sets its goal lines and state;
/// the creatures within its area are marked.
/// </summary>
[Factory("Quests", "RiftQuest")]
public class RiftQuest : QuestScript
{
	private Rift rift;
	private Vector2 center;
	private float range;

	public void RiftSetup(Rift rift, Quest quest)
	{
		this.rift = rift;
		NonRiftSetup(quest, new Vector2(rift.Point.x, rift.Point.y), (int)rift.Range);
	}

	/// <summary>The area without a rift: its centre and range.</summary>
	public void NonRiftSetup(Quest quest, Vector2 center, int range)
	{
		this.center = center;
		this.range = range;
	}

	/// <summary>Goal line i of the quest, when it is that rift's.</summary>
	public void UpdateRiftGoal(Rift rift, Quest quest, int i, string text, bool complete)
	{
		if (rift == this.rift)
			ForceUpdateGoal(quest, i, text, complete);
	}

	public void UpdateRiftState(Rift rift, Quest quest, QuestState state)
	{
		if (rift == this.rift)
			ForceState(quest, state);
	}

	public void ForceUpdateGoal(Quest quest, int i, string text, bool complete)
	{
		quest.SetGoalInfo(i, text, complete);
	}

	public void ForceState(Quest quest, QuestState state)
	{
		quest.SetState(state);
	}

	public override bool OnCheckMarked(Quest quest, IEventMarker marker)
	{
		return marker is Creature && (marker.GetPosition() - center).magnitude <= range;
	}
}
