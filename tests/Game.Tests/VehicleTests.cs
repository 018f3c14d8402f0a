using System.Linq;
using Xunit;

/// <summary>The mechs of the tools world (see ToolTests): the chicken at x 13, the defence mech at x 16, the dummy at x 18.</summary>
public class VehicleTests
{
    [Fact]
    public void TheChickenMechCarriesItsRiderAndLasersTheDummy()
    {
        var lines = ToolTests.Run("mouse 13 22.5", "key E", "wait 0.1", GameRun.Pos, "hold A", "wait 0.5", "release A", "wait 0.3", GameRun.Pos,
            "mouse 18.5 23.5", "hold F", "wait 0.5", "release F", "wait 0.1", "mouse 11 23", "key E", "wait 0.5", GameRun.Pos);
        var positions = lines.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position")).Select(l => GameRun.Position(new() { l })).ToList();
        // The laser hurts once a tenth of a second: a burst of three frames leaves the dummy standing.
        var burst = ToolTests.Run("mouse 13 22.5", "key E", "wait 0.1", "hold A", "wait 0.5", "release A", "wait 0.3",
            "mouse 18.5 23.5", "hold F", "wait 0.05", "release F", "wait 0.5");

        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
        Assert.Equal(new[] { 13.5f, 20.3f }, positions[0]);
        Assert.InRange(positions[1][0], 10f, 12.5f);
        Assert.Equal(20.3f, positions[1][1]);
        Assert.Contains("log: Target Dummy died", lines);
        Assert.DoesNotContain("log: Target Dummy died", burst);
        // Off again, standing where the mech stands.
        Assert.Equal(new[] { positions[1][0], 22.2f }, positions[2]);
    }

    [Fact]
    public void TheDefenceMechShellsTheDummyAndSlamsTheGroundOnLanding()
    {
        string[] mount = { "hold D", "wait 0.3", "release D", "wait 0.2", "mouse 16 21", "key E", "wait 0.1", GameRun.Pos, "mouse 18.5 23.5" };
        var fired = ToolTests.Run(mount.Concat(new[] { "hold F", "wait 0.5", "release F", "wait 0.5" }).ToArray());
        var landed = ToolTests.Run(mount.Concat(new[] { "key Space", "wait 1.5" }).ToArray());
        var idle = ToolTests.Run(mount.Concat(new[] { "wait 1.5" }).ToArray());

        Assert.Equal(new[] { 16.5f, 17f }, GameRun.Position(fired));
        Assert.Contains("log: Target Dummy died", fired);
        Assert.Contains("log: Target Dummy died", landed);
        Assert.DoesNotContain("log: Target Dummy died", idle);
    }
}
