using System.Collections.Generic;

public static class ListExtensions
{
	static readonly System.Random random = new System.Random();

	/// <summary>Puts the list in a random order (Fisher-Yates).</summary>
	public static void Shuffle<T>(this List<T> list)
	{
		for(int i = list.Count - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
