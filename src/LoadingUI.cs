/// <summary>
/// The loading screen: shown while the world around the player streams in. Loading tells whether
/// it is up, whether or not a UI page shows it.
/// </summary>
public static class LoadingUI
{
	static string infoText = "";

	public static bool Loading { get; private set; }

	/// <summary>The line under the loading bar; setting it shows it.</summary>
	public static string InfoText
	{
		get { return infoText; }
		set
		{
			infoText = value;
			BannerTextUIAPI.Fire("loading.info", value);
		}
	}

	public static void Open()
	{
		Loading = true;
		BannerTextUIAPI.Fire("loading.open");
	}

	public static void Close()
	{
		Loading = false;
		BannerTextUIAPI.Fire("loading.close");
	}
}
