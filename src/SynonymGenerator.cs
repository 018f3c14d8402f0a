/// <summary>
/// Rewords task goal texts so that goals read differently per seed. There is no synonym table in
/// the game's data, so the text comes back as it is.
/// </summary>
public static class SynonymGenerator
{
	public static string Process(string text, int seed)
	{
		return text;
	}
}
