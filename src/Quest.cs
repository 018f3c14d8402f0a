/// <summary>
/// A quest a player has taken: its data, the seed of its texts, its state and each goal's progress.
/// When every goal is reached it completes and its rewards wait in the owner's rewards.
/// </summary>
public class Quest
{
	public QuestData data;
	public int seed;
	public PlayerEntity owner;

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
		if (!HasGoal(i))
			return null;
		QuestData.Goal goal = data.goals[i];
		string text = !string.IsNullOrEmpty(goal.text) ? goal.text : goal.guid;
		return text + " (" + System.Math.Min(progress[i], goal.count) + "/" + goal.count + ")";
	}

	public bool GetGoalComplete(int i)
	{
		return HasGoal(i) && progress[i] >= data.goals[i].count;
	}

	/// <summary>The player gave up the quest: it ends as Aborted (unless it can't be aborted or is over).</summary>
	public void RequestAbortQuest()
	{
		if (state != QuestState.Active || !data.abortable)
			return;
		state = QuestState.Aborted;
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
