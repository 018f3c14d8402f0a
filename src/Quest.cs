/// <summary>
/// A quest a player has taken: its data, the seed of its texts, its state and each goal's progress.
/// When every goal is reached it completes and its rewards wait in the owner's rewards. One whose
/// data names a "behaviour" is run by that QuestScript, which sets its goal lines and state. A
/// client's quest runs on the host, whose copy sends the client its script's messages and its state.
/// </summary>
public class Quest : INetworkSubject
{
	public QuestData data;
	public int seed;
	public PlayerEntity owner;
	public QuestScript script;
	/// <summary>Set to have the owner's quest log drop it (as given up) at its next update.</summary>
	public bool markToRemove;
	private readonly string[] goalTexts = new string[8];
	private readonly bool[] goalDone = new bool[8];
	private readonly NetworkSubjectInfo subjectInfo = new NetworkSubjectInfo();
	/// <summary>Its messages' first byte: its state, or its script's message (ClearAreaQuest's target counts).</summary>
	internal const byte StateMessage = 1, ScriptMessage = 4;

	private readonly QuestLog log;
	private readonly int[] progress;
	private QuestState state = QuestState.Active;

	public Quest(QuestData data, int seed, PlayerEntity owner, QuestLog log)
	{
		this.data = data;
		this.seed = seed;
		this.owner = owner;
		this.log = log;
		progress = new int[data.goals != null ? data.goals.Length : 0];
		script = Factory.Create<QuestScript>("Quests", data.behaviour);
	}

	public NetworkSubjectInfo info { get { return subjectInfo; } }
	public byte SubjectTypeID { get { return 0; } }
	public int SubjectChannelID { get { return 0; } }
	public void OnDisconnected() { }

	/// <summary>Its description: its data guid (the client's quest of that guid is it).</summary>
	public void CreatePacket(SubjectEvent eventType, NetworkEvent evt)
	{
		if (eventType == SubjectEvent.Initialize)
			evt.message.Write(data.guid);
	}

	/// <summary>Client: the host's state (one that ends it removes it) or a message to the script.</summary>
	public void ReceivePacket(SubjectEvent eventType, NetworkEvent evt)
	{
		byte kind = eventType == SubjectEvent.Message ? evt.message.ReadByte() : (byte)0;
		if (kind == ScriptMessage && script != null)
			script.OnReceiveMessage(this, evt.message);
		if (kind != StateMessage)
			return;
		QuestState hostState = (QuestState)evt.message.ReadByte();
		SetState(hostState);
		markToRemove = hostState != QuestState.Active && hostState != QuestState.Complete;
	}

	/// <summary>Host: tells the owner's client the quest's state.</summary>
	private void SendState()
	{
		if (!gc.net.IsServer)
			return;
		Lidgren.Network.NetOutgoingMessage msg = gc.net.CreateMessage();
		msg.Write(StateMessage);
		msg.Write((byte)state);
		subjectInfo.SendSubjectMessage(this, true, msg);
	}

	/// <summary>A scripted quest's goal line i (0 to 7): its text and whether it is met; the task log is told of a change.</summary>
	public void SetGoalInfo(int i, string text, bool complete)
	{
		if (i < 0 || i >= goalTexts.Length || goalTexts[i] == text && goalDone[i] == complete)
			return;
		goalTexts[i] = text;
		goalDone[i] = complete;
		log.Fire(QuestEventType.Update, this);
	}

	/// <summary>Complete gives the rewards and ends it; another state is shown in the task log.</summary>
	public void SetState(QuestState newState)
	{
		if (newState == state)
			return;
		if (newState == QuestState.Complete)
		{
			Complete();
			return;
		}
		state = newState;
		SendState();
		log.Fire(QuestEventType.Update, this);
	}

	public QuestState State
	{
		get { return state; }
	}

	private bool HasGoal(int i)
	{
		return data.goals != null && i >= 0 && i < data.goals.Length && i < progress.Length;
	}

	/// <summary>Goal i's text with its progress ("Open the map (0/1)"), or null when there is no such goal.</summary>
	public string GetGoalText(int i)
	{
		if (script != null)
			return i >= 0 && i < goalTexts.Length ? goalTexts[i] : null;
		if (!HasGoal(i))
			return null;
		QuestData.Goal goal = data.goals[i];
		string text = !string.IsNullOrEmpty(goal.text) ? goal.text : goal.guid;
		return text + " (" + System.Math.Min(progress[i], goal.count) + "/" + goal.count + ")";
	}

	public bool GetGoalComplete(int i)
	{
		if (script != null)
			return i >= 0 && i < goalDone.Length && goalDone[i];
		return HasGoal(i) && progress[i] >= data.goals[i].count;
	}

	/// <summary>The player gave up the quest: it ends as Aborted (unless it can't be aborted or is over).</summary>
	public void RequestAbortQuest()
	{
		if (state != QuestState.Active || !data.abortable)
			return;
		state = QuestState.Aborted;
		SendState();
		log.End(this, QuestEventType.Abort);
	}

	/// <summary>Advances each unfinished goal counting that event; completes the quest when all are done.</summary>
	public void OnGameEvent(QuestGameEvent evt)
	{
		if (state != QuestState.Active)
			return;
		string name = evt.ToString();
		bool changed = false;
		for (int i = 0; i < progress.Length; i++)
		{
			QuestData.Goal goal = data.goals[i];
			if (string.Equals(goal.guid, name, System.StringComparison.OrdinalIgnoreCase) && progress[i] < goal.count)
			{
				progress[i]++;
				changed = true;
			}
		}
		if (!changed)
			return;
		for (int i = 0; i < progress.Length; i++)
		{
			if (!GetGoalComplete(i))
			{
				log.Fire(QuestEventType.Update, this);
				return;
			}
		}
		Complete();
	}

	private void Complete()
	{
		state = QuestState.Complete;
		SendState();
		if (data.rewards != null && owner != null)
		{
			foreach (string guid in data.rewards)
			{
				if (!string.IsNullOrEmpty(guid))
					owner.Container.AddReward(new Item { TangibleGUID = guid, Charges = 1 });
			}
		}
		log.End(this, QuestEventType.Complete);
	}
}
