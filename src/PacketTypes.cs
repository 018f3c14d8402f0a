/// <summary>The type bytes that start network messages.</summary>
public static class PacketTypes
{
	/// <summary>A network subject's own message.</summary>
	public const byte Subject = 1;
}
