using System.Linq;
using Xunit;

/// <summary>
/// The holopets of the tools world (see ToolTests), inventory slots 6 to 13. A pet put in the gear's
/// pet slot floats at (8.5, 21.2) behind the player's head; E with the mouse on it activates it.
/// </summary>
public class HolopetTests
{
    static string Pet(int slot) => "ui ItemSlot.Drop \"Inventory_Slot_" + slot + "\" \"Gear_Slot_Pet\"";
    static readonly string[] Activate = { "wait 1", "mouse 8.5 21.7", "key E" };

    [Fact]
    public void TheCombatHelperBeamsTheCreatureTheBlasterAimsAt()
    {
        // The blaster's two shots alone leave the dummy standing (ToolTests).
        var lines = ToolTests.Run(Pet(6), ToolTests.Hold(3), "wait 1", "mouse 18.5 23.5", "wait 0.1", "hold F", "wait 0.3", "release F", "wait 0.3");

        Assert.Contains("log: Target Dummy died", lines);
    }

    [Fact]
    public void TheDepthProbeTellsThePositionAndTheOresAround()
    {
        var lines = ToolTests.Run(new[] { Pet(7) }.Concat(Activate).Concat(new[] { "wait 8" }).ToArray());

        Assert.Equal(new[] {
            "ui: ReceiveChatLine \"Depth Probe: Atmosphere scan complete. You are 10m east, 22m above terrain. Depth percentile: 0%.\"",
            "ui: ReceiveChatLine \"Depth Probe: Resource scan detects: Titanium\"" }, lines.Where(l => l.Contains("Depth Probe")));
    }

    [Fact]
    public void TheFetchBotBringsTheOreToThePlayer()
    {
        // A short step left reaches the ore only where the bot left it.
        string[] step = { "wait 3", "hold A", "wait 0.2", "release A", "wait 0.3" };
        var fetched = ToolTests.Run(new[] { Pet(8) }.Concat(Activate).Concat(step).ToArray());
        var left = ToolTests.Run(new[] { Pet(8) }.Concat(step).ToArray());

        Assert.Contains(fetched, l => l.StartsWith("ui: ItemSlot.Update \"Inventory_Slot_") && l.EndsWith("\"ORE_COPPER\" 2"));
        Assert.DoesNotContain(left, l => l.EndsWith("\"ORE_COPPER\" 2"));
    }

    [Fact]
    public void TheOreHenDropsItsItemAfterTenSeconds()
    {
        var lines = ToolTests.Run(Pet(9), "wait 11", "hold A", "wait 0.2", "release A", "wait 0.3");

        Assert.Contains(lines, l => l.StartsWith("ui: ItemSlot.Update \"Inventory_Slot_") && l.EndsWith("\"BAR_IRON\" 1"));
    }

    [Fact]
    public void TheRamDroneKnocksANearCreatureAwayOnlyOnceActivated()
    {
        // Next to the dummy; then E on the world's far wall finds the dummy only if it was knocked there.
        string[] walk = { Pet(10), "hold D", "wait 0.75", "release D", "wait 0.5" };
        string[] look = { "wait 10", "mouse 62.5 23.5", "key E", "wait 0.1" };
        var knocked = ToolTests.Run(walk.Concat(new[] { "mouse 14.5 21.7", "key E" }).Concat(look).ToArray());
        var idle = ToolTests.Run(walk.Concat(look).ToArray());

        Assert.Contains("ui: banner.center \"Too far from Target Dummy.\" \"gui/icon_item_missing\"", knocked);
        Assert.DoesNotContain(idle, l => l.Contains("Target Dummy"));
    }

    [Fact]
    public void TheSpotterFliesToTheStrongestCreatureFarAway()
    {
        var lines = ToolTests.Run(new[] { Pet(11) }.Concat(Activate).Concat(new[] { "wait 1.5", "mouse 17 24.3", "key E", "wait 0.1" }).ToArray());

        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
        Assert.Contains("ui: banner.center \"Too far from Spotter.\" \"gui/icon_item_missing\"", lines);
    }

    [Fact]
    public void TheWispSetsCreaturesAroundOnItsOwner()
    {
        // The caged shark (x 55) never hunts by itself. It flies through its cage's walls and wanders
        // up to some 25 units from home, so the player stands under it (the wisp at 55.4), and the
        // wisp is used three times, 2.5 s apart: a shark that strays beyond the wisp's 30 units (about
        // one use in 500) came back within 2.2 s in 500 runs.
        string[] walk = { Pet(12), "hold D", "wait 5.875", "release D", "wait 0.5" };
        string[] use = { "mouse 55.4 21.7", "key E", "wait 2.5" };
        var set = ToolTests.Run(walk.Concat(use).Concat(use).Concat(use).ToArray());
        var calm = ToolTests.Run(walk.Concat(new[] { "wait 7.5" }).ToArray());

        Assert.Contains("log: beginning pursuit", set);
        Assert.DoesNotContain("log: beginning pursuit", calm);
    }

    [Fact]
    public void TheMiningDroneHelpsThePickDig()
    {
        // Held 0.45 s, the pick alone does 45 of the clay's 50.
        string[] dig = { ToolTests.Hold(0), "wait 1", "mouse 11.5 20.5", "wait 0.1", "hold F", "wait 0.45", "release F", "wait 1.2", "hold D", "wait 0.3", "release D", "wait 0.2" };
        var helped = ToolTests.Run(new[] { Pet(13) }.Concat(dig).ToArray());
        var alone = ToolTests.Run(dig);

        Assert.Contains(helped, l => l.EndsWith("\"BLOCK_CLAY\" 1"));
        Assert.DoesNotContain(alone, l => l.EndsWith("\"BLOCK_CLAY\" 1"));
    }
}
