/*
 * Checks that a RequestAllPlayerData call from the page brings back the player's health, cryorods,
 * attributes and research, and that with -noui a short walk runs with no ui lines and no error
 * lines.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheUiHandshakeSendsTheLocalPlayersData()
    {
        var lines = GameRun.Game("ui RequestAllPlayerData", "wait 0.05");

        Assert.Contains("log: Single player on default.json, Player at (10.0, 20.0)", lines);
        Assert.Contains("ui: CSLoaded", lines);
        Assert.Contains("ui: Initialize", lines);
        Assert.Contains("ui: updateHealth 100 100", lines);
        Assert.Contains("ui: RequestAllPlayerData", lines);
        Assert.Contains("ui: updateCryorods 3", lines);
        Assert.Contains(lines, l => l.StartsWith("ui: updateAttributes [\"Health\""));
        Assert.Contains(lines, l => l.StartsWith("ui: setupResearch "));
    }

    [Fact]
    public void WithoutTheUiPageTheGameStillRuns()
    {
        // -noui leaves out the page, so no line may start with "ui: ".
        var lines = GameRun.Lines("-noui", "hold D", "wait 0.5", "release D", "wait 0.1");

        Assert.DoesNotContain(lines, l => l.StartsWith("error"));
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: "));
    }
}
