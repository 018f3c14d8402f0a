/// <summary>What the placeable scripts pass to CreateMessage (Lidgren's initial capacity: ENet writes the message's type byte).</summary>
public static class NetRef
{
	public const byte msgplaceable = 1;
}
