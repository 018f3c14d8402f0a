// Stand-in for the platform's achievement service: it prints the stats it is asked to progress,
// and does nothing else.
public static class SteamAPI
{
    public static void CSteamAchievements_ProgressStat(string stat)
    {
        UnityPlayer.Player.Print("steam: progress " + stat);
    }
}
