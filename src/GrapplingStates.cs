namespace CommonEOS
{
	/// <summary>The grappling hook of a player: while Pulling, the walk and jump controls are off.</summary>
	public enum GrapplingStates : byte
	{
		None,
		Shooting,
		Attached,
		Pulling
	}
}
