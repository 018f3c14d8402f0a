using System;

/// <summary>
/// A dialog box with a title, a body and buttons; onDialogEvent gets the index of the button the
/// player pressed. Opened through PopupDialogUI.Open.
/// </summary>
public class PopupDialog
{
	public string title;
	public string body;
	public string[] buttons;
	public Action<int> onDialogEvent;
}
