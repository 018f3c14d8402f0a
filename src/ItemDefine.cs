/// <summary>The base of the item kinds' definitions (HolopetDefine); hands out serial IDs.</summary>
public class ItemDefine
{
	private static readonly System.Random random = new System.Random();

	/// <summary>A random nonzero 64-bit number, for an item's serialID.</summary>
	public static ulong Get64BitRandom()
	{
		byte[] bytes = new byte[8];
		ulong value = 0;
		lock (random)
		{
			while (value == 0)
			{
				random.NextBytes(bytes);
				value = System.BitConverter.ToUInt64(bytes, 0);
			}
		}
		return value;
	}
}
