/// <summary>
/// What a client tells the server about its player. Single player sends nothing: each call does
/// nothing unless gc.net.IsClient, and the messages themselves come with the network issue.
/// </summary>
public class PlayerNetwork
{
	private readonly PlayerEntity player;

	public PlayerNetwork(PlayerEntity player)
	{
		this.player = player;
	}

	private static bool Sending
	{
		get { return gc.net != null && gc.net.IsClient; }
	}

	/// <summary>A trigger went down or up (right: the right trigger; up: released).</summary>
	public void SendButtonState(bool right, bool up)
	{
		if (!Sending)
			return;
	}

	public void ActivateEntity(EoSEntity entity)
	{
		if (!Sending)
			return;
	}

	public void ActivatePlaceable(ushort x, ushort y)
	{
		if (!Sending)
			return;
	}

	public void TriggerPlaceable(ushort x, ushort y)
	{
		if (!Sending)
			return;
	}

	public void ActivateKit(int index)
	{
		if (!Sending)
			return;
	}

	public void DropItem(float x, float y, Item item)
	{
		if (!Sending)
			return;
	}

	public void SendQuestUIEvent(QuestGameEvent evt)
	{
		if (!Sending)
			return;
	}

	public void AddResearchXP(KnowledgeCategory category, uint amount)
	{
		if (!Sending)
			return;
	}

	public void AbortQuest(string questGUID)
	{
		if (!Sending)
			return;
	}
}
