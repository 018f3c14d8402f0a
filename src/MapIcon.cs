/// <summary>
/// A player's dot on the map panel: its colour and world position. A struct, so that the array
/// of icons goes to the page as one argument (an array of a class would spread over TriggerEvent's
/// params).
/// </summary>
public struct MapIcon
{
	public string colorName;
	public float x;
	public float y;
}
