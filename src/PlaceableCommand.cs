/// <summary>Message types of placeable network messages.</summary>
public static class PlaceableCommand
{
	public const byte SET_TEXT = 1;
}
