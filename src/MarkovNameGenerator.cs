using System.Collections.Generic;

/// <summary>
/// Made-up names: a letter chain learnt from a few seed names; each letter is followed by one
/// that follows it somewhere in the seeds.
/// </summary>
public static class MarkovNameGenerator
{
	private static readonly string[] seeds = { "aldera", "borin", "cassia", "doran", "elvira", "fenwick", "galen", "helios", "istra", "juno", "kepler", "lyra", "mira", "nova", "orion", "talon", "vega" };
	private static readonly Dictionary<char, string> next = new Dictionary<char, string>();
	private static readonly System.Random random = new System.Random();

	static MarkovNameGenerator()
	{
		foreach (string seed in seeds)
			for (int i = 0; i < seed.Length; i++)
			{
				char c = i == 0 ? '^' : seed[i - 1];
				string followers;
				next.TryGetValue(c, out followers);
				next[c] = followers + seed[i];
			}
	}

	/// <summary>A new name of 4 to 7 letters, capitalised.</summary>
	public static string Name
	{
		get
		{
			string name = "";
			char c = '^';
			int length = random.Next(4, 8);
			while (name.Length < length)
			{
				string followers;
				if (!next.TryGetValue(c, out followers))
					followers = next['^'];
				c = followers[random.Next(followers.Length)];
				name += c;
			}
			return char.ToUpper(name[0]) + name.Substring(1);
		}
	}
}
