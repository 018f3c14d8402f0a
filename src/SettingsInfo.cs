/// <summary>The options as the UI page reads and writes them.</summary>
public class SettingsInfo
{
	public bool toolbarInInventory;
	public bool reverseToolbar;
	public double zoomSpeed;
	public string detailMode;
}
