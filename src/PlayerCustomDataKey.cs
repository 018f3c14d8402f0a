/// <summary>
/// Holds short string constants used as player custom data keys.
/// </summary>
public class PlayerCustomDataKey
{
	public const string CURRENT_TUTORIAL = "crnttut";

	public const string TUTORIAL_BIND = "prgtut";

	public const string ADMIN_EDIT = "adminedit";
}
