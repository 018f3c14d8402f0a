using Lidgren.Network;

/// <summary>
/// How a quest runs, named by its data's "behaviour" ([Factory("Quests", name)]): told when the
/// quest is added (or loaded), updated each frame of its owner, asked which markers are its
/// targets. Every hook does nothing by default; such a quest's goal lines are the ones it sets
/// (Quest.SetGoalInfo).
/// </summary>
public class QuestScript
{
	public virtual void OnAdded(Quest quest) { }
	public virtual void OnLoaded(Quest quest) { }
	public virtual void OnUpdate(Quest quest) { }
	public virtual void OnReceiveMessage(Quest quest, NetIncomingMessage msg) { }
	public virtual bool OnCheckMarked(Quest quest, IEventMarker marker) { return false; }
}
