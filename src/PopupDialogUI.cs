using System;
using System.Collections.Generic;

/// <summary>
/// Dialog boxes on the UI page. Each open dialog is kept under an id until the page answers it
/// through the "popup.answer" call.
/// </summary>
public static class PopupDialogUI
{
	static readonly Dictionary<int, PopupDialog> open = new Dictionary<int, PopupDialog>();
	static int nextID = 1;

	public static void Bind()
	{
		UIManager.RegisterEvent("popup.answer", new Action<int, int>(OnAnswer));
	}

	/// <summary>Shows the dialog; nothing happens without a UI page to answer it.</summary>
	public static void Open(PopupDialog dialog)
	{
		if (UIManager.v == null || dialog == null)
			return;
		int id;
		lock (open)
		{
			id = nextID++;
			open[id] = dialog;
		}
		string title = dialog.title;
		string body = dialog.body;
		string[] buttons = dialog.buttons ?? new string[0];
		ThreadEvents.Main(() => {
			if (UIManager.v != null)
				UIManager.v.TriggerEvent("popup.open", id, title, body, buttons);
		});
	}

	/// <summary>A dialog with a single button.</summary>
	public static void QuickConfirm(string title, string body, string button, Action<int> onDialogEvent)
	{
		Open(new PopupDialog {
			title = title,
			body = body,
			buttons = new string[] { button },
			onDialogEvent = onDialogEvent
		});
	}

	/// <summary>The page's answer: hands the button index to the dialog once, then forgets it.</summary>
	static void OnAnswer(int id, int buttonIndex)
	{
		PopupDialog dialog;
		lock (open)
		{
			if (!open.TryGetValue(id, out dialog))
				return;
			open.Remove(id);
		}
		if (dialog.onDialogEvent != null)
			dialog.onDialogEvent(buttonIndex);
	}
}
