using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The predefined events of data/worlds/events.json. The player lands at x 48, on 10 charge, 5
/// iron ore and a blaster (inventory slots 0 to 2), and walks at 8 units a second. Boxes (rows 10 to 19): Snail Nest x 2-17 (a nest at
/// 10), Unstable Core x 30-43 (switches at 34 and 40), Lost Signal x 52-59 (a terminal at 56),
/// Hungry Machine x 62-69 (a feeder at 66), Snail Cull x 74-91 (a tower hardpoint at 76, an NPC
/// spawner of a snail at 87, walled in on the right at x 89 so that the wandering snail stays within
/// the tower's 12 units). An event starts when the player enters its box; the tracker shows the
/// one near (OnPEInfoChange).
/// </summary>
public class EventTests
{
    static readonly string[] Start = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1.5" };

    static List<string> Run(params string[] input)
    {
        return GameRun.Lines("-world data/worlds/events.json", Start.Concat(input).ToArray());
    }

    /// <summary>The goal lines the tracker was shown for that event, each with "|" and whether it was complete.</summary>
    static string[] Goals(List<string> lines, string name)
    {
        var goal = new Regex("^ui: OnPEInfoChange \\{\"name\":\"" + name + "\",\"goal\":\"(.*?)\",\"conditional\":.*\"complete\":(true|false)\\}$");
        return lines.Select(l => goal.Match(l)).Where(m => m.Success).Select(m => m.Groups[1].Value + "|" + m.Groups[2].Value).ToArray();
    }

    [Fact]
    public void HackingTheTerminalAdvancesToLeavingTheArea()
    {
        var lines = Run("hold D", "wait 1", "release D", "mouse 56.5 19", "key E", "wait 0.1",
            "ui HackingGame.Result true", "wait 0.2", "hold A", "wait 1", "release A", "wait 1.2");

        Assert.Contains("ui: HackingGame.Start \"Terminal\" 2 30", lines);
        Assert.Equal(new[] { " (0/1) Find the Terminal and Hack it at a prescribed difficulty.|false",
            "Leave the designated area|false", "Leave the designated area|true" }, Goals(lines, "Lost Signal"));
    }

    [Fact]
    public void AHackRunningOutOfTimeHacksNothing()
    {
        var lines = Run("hold D", "wait 1", "release D", "mouse 56.5 19", "key E", "wait 31");

        Assert.Contains("ui: HackingGame.End false", lines);
        Assert.Equal(new[] { " (0/1) Find the Terminal and Hack it at a prescribed difficulty.|false" }, Goals(lines, "Lost Signal"));
    }

    [Fact]
    public void FeedingTheFeederCompletesTheEvent()
    {
        var lines = Run("hold D", "wait 2.25", "release D", "mouse 66.5 19", "key E", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_1\" \"ItemFeeder_Input_1\"", "wait 0.05", "ui placeable.message 4325394 \"Transform\"", "wait 0.2");

        Assert.Contains("ui: placeable.message 4325394 [\"SetScreenName\",\"(3)Iron Ore Needed\"]", lines);
        Assert.Contains("ui: Rewards.Update [\"ORE_IRON\"] [2]", lines);
        Assert.Equal(new[] { " (0/1) Find the Item Feeder and Feed it.|false", " (1/1) Find the Item Feeder and Feed it.|true" },
            Goals(lines, "Hungry Machine"));
    }

    [Fact]
    public void KillingTheSnailInTheAreaCompletesTheCull()
    {
        var lines = Run("hold D", "wait 3.5", "release D", "ui placeable.message 4980754 \"TowerSelect_Projectile\"", "wait 10");

        Assert.Contains("log: Snail died", lines);
        Assert.Equal(new[] { " (0/1) Kill Snail's|false", " (1/1) Kill Snail's|true" }, Goals(lines, "Snail Cull"));
    }

    [Fact]
    public void ActivatingOneSwitchThenLeavingSetsOffTheCore()
    {
        // Left from 48 to the switch at 40, then back out of the box: 6 s of blasts end the stage.
        var lines = Run("hold A", "wait 0.95", "release A", "mouse 40.5 19.5", "key E", "wait 0.2",
            "hold D", "wait 1", "release D", "wait 8");

        Assert.Equal(new[] { "Goal: 0/2 Core Switch(s) activated!|false", "Goal: 1/2 Core Switch(s) activated!|false",
            "Goal: 1/2 Core Switch(s) activated!|true" }, Goals(lines, "Unstable Core"));
    }

    [Fact]
    public void TheNestSendsSnailsAtThePlayerInItsArea()
    {
        var lines = Run("hold A", "wait 4.75", "release A", "wait 8");

        Assert.Equal(new[] { " (0/1) Destroy the Snail Nests.|false" }, Goals(lines, "Snail Nest"));
        Assert.Contains(lines, l => l.StartsWith("ui: updateShield ") && l != "ui: updateShield 25 25");
    }

    [Fact]
    public void ShootingTheNestWithTheBlasterCompletesTheNestEvent()
    {
        // From 48 to 16, in the box, then four 10-damage shots at the 40-health nest, before its first wave.
        var lines = Run("ui ItemSlot.Drop \"Inventory_Slot_2\" \"Toolbar_Slot_0\"", "hold A", "wait 4", "release A",
            "mouse 11 19", "wait 0.1", "hold F", "wait 1", "release F", "wait 1.2");

        Assert.Equal(new[] { " (0/1) Destroy the Snail Nests.|false", "Kill the Snails.|true" }, Goals(lines, "Snail Nest"));
    }

    [Fact]
    public void AnEventsStateIsKeptAcrossARestart()
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        GameRun.LinesIn(dir, "-world data/worlds/events.json", Start.Concat(new[] { "hold A", "wait 0.95", "release A", "mouse 40.5 19.5", "key E", "wait 0.2" }).ToArray());
        var lines = GameRun.LinesIn(dir, "-world data/worlds/events.json", Start);

        Assert.Equal("Goal: 1/2 Core Switch(s) activated!|false", Goals(lines, "Unstable Core").First());
    }
}
