namespace CommonEOS
{
	/// <summary>The key actions of the toolbar slots and the action kits, in slot order.</summary>
	public static class KeyActions
	{
		public static readonly string[] ToolbarKeys = { "Toolbar1", "Toolbar2", "Toolbar3", "Toolbar4", "Toolbar5", "Toolbar6", "Toolbar7", "Toolbar8", "Toolbar9" };
		public static readonly string[] ActionKeys = { "Action1", "Action2", "Action3", "Action4" };
	}
}
