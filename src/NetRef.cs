/// <summary>The first byte of a game message: what it is about.</summary>
public static class NetRef
{
	public const byte msgplaceable = 1;
}
