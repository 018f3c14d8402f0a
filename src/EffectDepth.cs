/// <summary>
/// The layers of an EffectList, drawn in this order.
/// </summary>
public static class EffectDepth
{
	public const int First = 0;
	public const int Foreground = 1;
	public const int Last = 2;

	public const int Count = 3;
}
