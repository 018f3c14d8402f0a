/// <summary>
/// A saved map in hand (the item MapUIAPI.OnSaveMap makes): a click sends it back to the page
/// through MapUIAPI.LoadMap, with its name and JSON.
/// </summary>
[Factory("Tools", "MapTool")]
public class MapTool : Tool
{
	public override void OnMouseDown()
	{
		Item map = owner.Container.GetHeldItem();
		MapUIAPI.LoadMap(map.name, map.customData.getString(F.Dx("d125"), ""));
	}
}
