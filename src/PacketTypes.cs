/// <summary>What the subjects pass to CreateMessage (Lidgren's initial capacity: ENet writes the message's type byte).</summary>
public static class PacketTypes
{
	/// <summary>A network subject's own message.</summary>
	public const byte Subject = 1;
}
