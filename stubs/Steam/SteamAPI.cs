// Stand-in for the platform's achievement service: it prints and counts the stats it is asked
// to progress, and does nothing else.
using System.Collections.Generic;

public static class SteamAPI
{
    public static readonly Dictionary<string, int> progress = new Dictionary<string, int>();

    public static void CSteamAchievements_ProgressStat(string stat)
    {
        int n;
        progress.TryGetValue(stat, out n);
        progress[stat] = n + 1;
        UnityPlayer.Player.Print("steam: progress " + stat);
    }
}
