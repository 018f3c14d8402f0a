/// <summary>
/// An event placed in a world over a box of tiles (an area to clear, placeables to activate...).
/// It starts when a player enters its box: the placeables there are activated and its data's
/// stages run in turn (the stage's script, Factory "PredefinedEvents"), until the last stage
/// advances and it is complete; till then its tiles are locked. It runs while a player is within
/// EdgeDynamicWorld.ViewRange of its box and sleeps otherwise.
/// </summary>
public class PredefinedEvent
{
	public EdgeDynamicWorld world;
	public PredefinedEventData data;
	public Point position;
	public Point size;
	public string goal = "";
	public bool complete;
	/// <summary>The stage running (-1: not started).</summary>
	public int stage = -1;
	public PredefinedEventStageScript script;
	private bool forceUnlock, awake;
	private double sleptAt;

	public PredefinedEvent(EdgeDynamicWorld world, PredefinedEventData data, Point position, Point size)
	{
		this.world = world;
		this.data = data;
		this.position = position;
		this.size = size;
	}

	/// <summary>The top-left tile of the event's box.</summary>
	public Point GetPosition()
	{
		return position;
	}

	/// <summary>The box's width and height in tiles.</summary>
	public Point GetSize()
	{
		return size;
	}

	public UnityEngine.Rect GetRect()
	{
		return new UnityEngine.Rect(position.x, position.y, size.x, size.y);
	}

	public bool Contains(float x, float y)
	{
		return x >= position.x && y >= position.y && x < position.x + size.x && y < position.y + size.y;
	}

	/// <summary>Within EdgeDynamicWorld.ViewRange of its box.</summary>
	public bool IsNear(UnityEngine.Vector2 p)
	{
		int range = EdgeDynamicWorld.ViewRange;
		return p.x > position.x - range && p.y > position.y - range && p.x < position.x + size.x + range && p.y < position.y + size.y + range;
	}

	/// <summary>Started and not complete.</summary>
	public bool IsRunning()
	{
		return stage >= 0 && !complete;
	}

	/// <summary>The data of the stage running, or null.</summary>
	public PredefinedEventStage GetCurrentStage()
	{
		return stage >= 0 && stage < data.stages.Length ? data.stages[stage] : null;
	}

	/// <summary>The goal of the stage running (of the last one once complete).</summary>
	public string GetGoal()
	{
		return script != null ? script.GetGoal(this) : goal;
	}

	public string GetConditional()
	{
		return data.conditional;
	}

	public bool IsComplete()
	{
		return complete;
	}

	/// <summary>Its tiles can't be dug until it is complete, unless a stage unlocks them (SetForceUnlockTile).</summary>
	public bool IsTileLocked(int x, int y)
	{
		return !complete && !forceUnlock && Contains(x, y);
	}

	public void SetForceUnlockTile(bool unlock)
	{
		forceUnlock = unlock;
	}

	/// <summary>A game event in its box (PredefinedEventManager): the stage running handles it; activating a placeable its hacking stage names starts the hacking game.</summary>
	public virtual void OnGameEvent(PredefinedEventGameEvents gameEvent, object parameter)
	{
		if (!IsRunning() || script == null)
			return;
		EventHackPlaceables hack = script as EventHackPlaceables;
		if (hack != null && gameEvent == PredefinedEventGameEvents.ActivatedPlaceable && hack.OnCheckMarked(this, (Placeable)parameter))
			HackingGameUIAPI.Start((Placeable)parameter, hack.GetHackDifficulty(), hack.getHackTime());
		script.OnGameEvent(this, gameEvent, parameter);
	}

	/// <summary>
	/// Each frame of its world: starts when a player is in its box; while started, wakes the stage
	/// (OnWake) when a player comes near after none was, and updates it while one is.
	/// </summary>
	public void Update()
	{
		if (complete)
			return;
		bool inside = false, near = false;
		foreach (Entity e in world.entities)
			if (e is PlayerEntity && !e._killed)
			{
				inside |= Contains(e.Center.x, e.Center.y);
				near |= IsNear(e.Center);
			}
		if (stage < 0)
		{
			if (!inside)
				return;
			awake = true;
			ForEachPlaceable(p => p.OnPredefinedEventActivate(this));
			StartStage(0);
		}
		double now = gc.system != null ? gc.system.Time : 0.0;
		if (near != awake)
		{
			awake = near;
			if (near)
				script.OnWake(this, (float)(now - sleptAt));
			sleptAt = now;
		}
		if (awake && !complete)
			script.OnUpdate(this);
	}

	private void ForEachPlaceable(System.Action<Placeable> action)
	{
		world.GetPlaceablesInAreaStep(position.x, position.y, size.x, size.y, action);
	}

	/// <summary>Makes the stage's script: OnInit, OnActivateStage; an event without that stage is complete.</summary>
	private void StartStage(int index)
	{
		stage = index;
		forceUnlock = false;
		if (!CreateScript())
		{
			SendStateUpdate();
			return;
		}
		script.OnActivateStage(this);
		SendStateUpdate();
	}

	private bool CreateScript()
	{
		PredefinedEventStage current = GetCurrentStage();
		PredefinedEventStageScript made = current != null ? Factory.Create<PredefinedEventStageScript>("PredefinedEvents", current.script) : null;
		if (made == null)
		{
			if (current != null)
				UnityEngine.Debug.LogError("Predefined event " + data.guid + ": no stage script " + current.script);
			complete = true;
			ForEachPlaceable(p => p.OnPredefinedEventDeactivate(this));
			return false;
		}
		script = made;
		script.OnInit(this);
		return true;
	}

	/// <summary>The stage running is done (OnDeactivateStage): the next one starts; after the last the event is complete and its placeables deactivated.</summary>
	public void AdvanceStage()
	{
		if (!IsRunning())
			return;
		script.OnDeactivateStage(this);
		StartStage(stage + 1);
	}

	/// <summary>
	/// The host tells the players of its world of the stage's state (ENet.SendEventState, with
	/// OnSendStatePacket). Single player has no clients: nothing is sent.
	/// </summary>
	public void SendStateUpdate()
	{
		if (gc.net != null && gc.net.IsServer)
			gc.net.SendEventState(this, null);
	}

	/// <summary>A client: the host's state; the stages up to the host's start here first, then the stage reads its state (OnReceiveStatePacket).</summary>
	public void ReceiveState(int hostStage, bool hostComplete, Lidgren.Network.NetIncomingMessage msg)
	{
		if (stage < 0 && hostStage >= 0 && !complete)
		{
			awake = true;
			ForEachPlaceable(p => p.OnPredefinedEventActivate(this));
			StartStage(0);
		}
		while (IsRunning() && stage < hostStage)
			AdvanceStage();
		complete |= hostComplete;
		if (IsRunning() && stage == hostStage)
			script.OnReceiveStatePacket(this, msg);
	}

	/// <summary>Its saved state: "stage", "complete", "goal" (the one shown once complete) and what the stage running saves (OnSave).</summary>
	public CustomData Save()
	{
		CustomData saved = new CustomData();
		saved.set("stage", stage);
		saved.set("complete", complete);
		saved.set("goal", GetGoal());
		if (IsRunning())
			script.OnSave(this, saved);
		return saved;
	}

	/// <summary>Goes back to a saved state: the stage's script is made (OnInit) and loads its part (OnLoad); it wakes when a player comes near.</summary>
	public void Load(CustomData saved)
	{
		int index;
		saved.get("stage", out index);
		saved.get("complete", out complete);
		goal = saved.getString("goal", "");
		stage = index;
		awake = false;
		if (IsRunning() && CreateScript())
			script.OnLoad(this, saved);
	}
}
