using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Scripted quests: the billboard's Clear the Area (data/worlds/quests.json: the player lands at
/// x 20 on 10 charge, a tower hardpoint at x 22), the defense rift's (data/worlds/rifts.json: the
/// rift at x 44, its platform landing at x 41.5) and the Halloween pod's (data/worlds/halloween.json).
/// </summary>
public class QuestTests
{
    static List<string> Run(string world, params string[] input)
    {
        var start = new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1" };
        return GameRun.Lines("-world data/worlds/" + world + ".json", start.Concat(input).ToArray());
    }

    static string Task(List<string> lines, string evt, string guid) => lines.LastOrDefault(l => l.StartsWith("ui: " + evt + " {\"guid\":\"" + guid + "\""));

    [Fact]
    public void ClearAreaQuestCompletesOnceItsSnailsAreKilled()
    {
        var lines = Run("quests", "ui OnBillboardTake \"quest_clear_area\" 46285", "ui placeable.message 1441810 \"TowerSelect_Projectile\"", "wait 15");

        Assert.Contains(lines, l => l.StartsWith("ui: OnTaskUpdate {\"guid\":\"quest_clear_area\"") && l.Contains("{\"text\":\"Targets Remaining: 2 <i>Snail</i>\",\"complete\":false}"));
        Assert.Equal(2, lines.Count(l => l == "log: Snail died"));
        Assert.Contains("\"state\":\"Complete\"", Task(lines, "OnTaskCompleted", "quest_clear_area"));
        Assert.Contains("ui: Rewards.Update [\"ORE_IRON\"] [1]", lines);
        Assert.Contains("ui: banner.info \"Task Complete! Reward(s) Available.\"", lines);
    }

    [Fact]
    public void ClearAreaQuestFailsWhenItsTimeRunsOut()
    {
        // No tower: the snails live on past the quest's 60 seconds (its clock stands while they have the player downed).
        var lines = Run("quests", "ui OnBillboardTake \"quest_clear_area\" 46285", "wait 120");

        Assert.Contains("\"state\":\"Failed\"", Task(lines, "OnTaskCompleted", "quest_clear_area"));
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: Rewards.Update [\"ORE_IRON\"]"));
    }

    [Fact]
    public void DefenseRiftQuestCompletesWhenThePlatformOutlastsTheRift()
    {
        var lines = Run("rifts", "hold D", "wait 2.5", "release D", "wait 0.5", "mouse 42 17", "key E", "wait 47");

        Assert.Contains(lines, l => l.StartsWith("ui: OnTaskUpdate {\"guid\":\"quest_rift_defense\"") && l.Contains("{\"text\":\"2962C3AE0:30\",\"complete\":false}"));
        Assert.Contains("log: Rift rift_defense beaten", lines);
        Assert.Contains("\"state\":\"Complete\"", Task(lines, "OnTaskCompleted", "quest_rift_defense"));
        Assert.Contains("ui: Rewards.Update [\"CRYSTAL_BLUE\"] [1]", lines);
    }

    [Fact]
    public void HalloweenPodRewardsItsDefendersAfterThirteenAndAHalfMinutes()
    {
        var lines = Run("halloween", "wait 812");

        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ConsumableGUID_Candycorn\" 2", lines);
        Assert.Contains(lines, l => l.StartsWith("ui: OnTaskUpdate {\"guid\":\"QuestGUID_HolidayHalloween\"") && l.Contains("{\"text\":\"Wave: 1 00:55\",\"complete\":false}"));
        // The loot table at level 18: candy corn and crystals, not the level-20 alloy.
        Assert.Contains("ui: Rewards.Update [\"ConsumableGUID_Candycorn\",\"CRYSTAL_BLUE\"] [10,2]", lines);
        Assert.Contains("\"state\":\"Complete\"", Task(lines, "OnTaskCompleted", "QuestGUID_HolidayHalloween"));
    }
}
