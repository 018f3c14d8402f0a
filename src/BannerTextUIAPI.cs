/// <summary>
/// Banner messages across the screen: a centre banner with an icon, warnings, info lines and
/// short popups.
/// </summary>
public static class BannerTextUIAPI
{
	public static void Bind()
	{
	}

	public static void AddCenterBannerText(string text, string icon)
	{
		Fire("banner.center", text, icon);
	}

	public static void AddWarningBannerText(string text)
	{
		Fire("banner.warning", text);
	}

	public static void AddInfoBannerText(string text)
	{
		Fire("banner.info", text);
	}

	public static void AddBannerPopup(string text)
	{
		Fire("banner.popup", text);
	}

	/// <summary>Fires a UI event on the main thread (the UI APIs' shared way to tell the page).</summary>
	public static void Fire(string name, params object[] args)
	{
		if (UIManager.v == null)
			return;
		ThreadEvents.Main(() => {
			if (UIManager.v != null)
				UIManager.v.TriggerEvent(name, args);
		});
	}
}
