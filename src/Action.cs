/// <summary>
/// What an action kit does (Factory "Actions", named by the kit's data "action"): ActionSet makes it
/// for the kit's player (owner) and calls OnActivate when the kit's key is pressed.
/// </summary>
public class Action
{
	public PlayerEntity owner;

	/// <summary>Does the action; false when it could not (the kit then does not cool down).</summary>
	public virtual bool OnActivate()
	{
		return false;
	}
}
