/// <summary>
/// The player's action kits: the action keys 1 to 4 use the kits in the gear's kit slots, as many
/// as PlayerAttribute.Kits allows, each at most once a Cooldown; a kit whose data names an
/// "action" (Factory "Actions") does it, and cools down only when it could.
/// </summary>
public class ActionSet
{
	public const int Size = 4;
	public const double Cooldown = 1.0;

	private readonly PlayerEntity player;
	private readonly double[] lastTrigger = new double[Size];

	/// <summary>The last kit used, or -1.</summary>
	public int lastTriggered = -1;

	public ActionSet(PlayerEntity player)
	{
		this.player = player;
		for (int i = 0; i < Size; i++)
			lastTrigger[i] = double.NegativeInfinity;
	}

	/// <summary>Uses kit i (0 to 3); false when it is locked, missing or cooling down.</summary>
	public bool Trigger(int i)
	{
		if (i < 0 || i >= Size || i >= (int)player.Stats.attributes[PlayerAttribute.Kits])
			return false;
		Item kit = player.Container.gear[(int)GearSlot.Kit1 + i];
		if (kit.isEmpty())
			return false;
		double now = gc.system != null ? gc.system.Time : 0.0;
		if (now - lastTrigger[i] < Cooldown)
			return false;
		KitData data = kit.getTangibleData() as KitData;
		Action action = data != null ? Factory.Create<Action>("Actions", data.action) : null;
		if (action != null)
		{
			action.owner = player;
			if (!action.OnActivate())
				return false;
		}
		lastTrigger[i] = now;
		lastTriggered = i;
		if (UIManager.v != null && player.IsLocal)
			UIManager.v.TriggerEvent("ActionSet.Trigger", i, kit.TangibleGUID);
		return true;
	}
}
