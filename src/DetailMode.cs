/// <summary>
/// Two detail levels: Low (value 0) and High (value 1).
/// </summary>
public enum DetailMode
{
	Low,
	High
}
