using Lidgren.Network;

/// <summary>
/// What a stage of a predefined event does ([Factory("PredefinedEvents", name)], named by the
/// stage's "script"). The event makes one when the stage starts: OnInit, then OnActivateStage;
/// OnUpdate each frame while a player is near (OnWake when one comes back); OnGameEvent for what
/// happens in its box; OnDeactivateStage when it ends. Every hook does nothing by default.
/// </summary>
public class PredefinedEventStageScript
{
	public virtual void OnInit(PredefinedEvent evt) { }
	public virtual void OnActivateStage(PredefinedEvent evt) { }
	public virtual void OnDeactivateStage(PredefinedEvent evt) { }
	public virtual void OnUpdate(PredefinedEvent evt) { }
	public virtual void OnWake(PredefinedEvent evt, float sleepTime) { }
	public virtual void OnGameEvent(PredefinedEvent evt, PredefinedEventGameEvents gameEvt, object parameter) { }
	/// <summary>Whether the marker (a placeable or entity) is one of the stage's targets.</summary>
	public virtual bool OnCheckMarked(PredefinedEvent evt, IEventMarker marker) { return false; }
	public virtual void OnSave(PredefinedEvent evt, CustomData data) { }
	public virtual void OnLoad(PredefinedEvent evt, CustomData data) { }
	public virtual void OnSendStatePacket(PredefinedEvent evt, NetOutgoingMessage msg) { }
	public virtual void OnReceiveStatePacket(PredefinedEvent evt, NetIncomingMessage msg) { }
	/// <summary>The goal line the event tracker shows.</summary>
	public virtual string GetGoal(PredefinedEvent evt) { return string.Empty; }
}
