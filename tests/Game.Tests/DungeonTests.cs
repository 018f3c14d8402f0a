using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The dungeons of data/worlds/dungeons.json: the player lands at x 20 on 10 charge, between the
/// holdout's door (x 16) and the test dungeon's (x 24). Rooms are 24 or 40 tiles wide, their floor
/// at row 10; a door's number is in its customData (door 0 leads back), and arriving through one
/// puts the player on the door leading back.
/// </summary>
public class DungeonTests
{
    const string Pos = GameRun.Pos;

    static List<string> Run(params string[] input)
    {
        var start = new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1.5" };
        return GameRun.Lines("-world data/worlds/dungeons.json", start.Concat(input).ToArray());
    }

    static string[] Walk(string key, double seconds, float doorX, float doorY)
    {
        return new[] { "hold " + key, "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "release " + key,
            "mouse " + doorX.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + doorY.ToString(System.Globalization.CultureInfo.InvariantCulture), "key E", "wait 0.2" };
    }

    static float X(string positionLine) => float.Parse(positionLine.Split(' ')[3].TrimEnd(','), System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void TheTestDungeonsGateOpensOnceItsLeverIsPulled()
    {
        // Seed 4 lays out: entry - gate hall (door 1: fork - passage - lever room; door 2 behind the
        // gate at x 14: passage - dead end); the exit lies off the fork's second door.
        var lines = Run(Walk("D", 0.5, 24.5f, 19).Concat(Walk("D", 2.2, 20.5f, 9)) // into the gate hall
            .Concat(new[] { "hold D", "wait 2.5", "release D", Pos })                     // the shut gate stops the player
            .Concat(Walk("A", 0.6, 8.5f, 9)).Concat(Walk("D", 0.75, 8.5f, 9)).Concat(Walk("D", 2.2, 20.5f, 9))
            .Concat(Walk("D", 1.2, 12.5f, 9.5f))                                           // the lever
            .Concat(Walk("A", 1.3, 2.5f, 9)).Concat(Walk("A", 2.3, 2.5f, 9)).Concat(Walk("A", 0.8, 2.5f, 9))
            .Concat(new[] { "hold D", "wait 2", "release D", Pos }).ToArray());
        var positions = lines.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position: ")).ToList();

        Assert.Contains("log: STARTING GENERATION", lines);
        Assert.True(X(positions[0]) < 14, positions[0]);
        Assert.True(X(positions.Last()) > 15, positions.Last());
    }

    [Fact]
    public void TheHoldoutsWavesThenItsBossOpenTheWayOut()
    {
        var lines = Run(Walk("A", 0.5, 16.5f, 19).Concat(new[] { "hold D", "wait 1", "release D", "mouse 10.5 9.5", "key E",
                "ui placeable.message 917512 \"TowerSelect_Projectile\"", "wait 10", "hold D", "wait 3.4", "release D", Pos,
                "mouse 37.5 9", "key E", "wait 0.2" })
            .Concat(Walk("D", 2.2, 20.5f, 9)).Concat(new[] { "ui placeable.message 524296 \"TowerSelect_Projectile\"", "wait 16",
                "hold D", "wait 4.5", "release D", "mouse 37.5 9", "key E", "wait 0.2", Pos }).ToArray());
        var positions = lines.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position: ")).ToList();

        // The console shut the way back; one snail came, the tower killed it and the exit gate (x 30) opened.
        Assert.Contains("log: Snail died", lines);
        Assert.True(X(positions[0]) > 31, positions[0]);
        // Ten seconds into the den the matriarch came; her death opened its gate, and its last door leads out.
        Assert.Contains("log: Holiday Matriarch died", lines);
        Assert.Equal("ui: ReceiveChatLine \"Position: 16.5, 18.2\"", positions.Last());
    }

    [Fact]
    public void TheHoldoutsDoorBackIsLockedOnceInside()
    {
        var lines = Run(Walk("A", 0.5, 16.5f, 19).Concat(new[] { "mouse 2.5 9", "key E", "wait 0.1" }).ToArray());

        Assert.Contains("ui: banner.warning \"Locked\"", lines);
    }
}
