using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The tools world (data/worlds/tools.json): the player lands at x 10 and picks up what lies there,
/// inventory slots 0 to 13: pick, wide pick, saw, blaster, toxic blaster, blink kit, then the eight
/// holopets. Clay at (11, 20), background clay at (8, 21), a plant at x 6, an event box at x 1 to
/// 4 with clay at (2, 23), the target dummy at x 18, the mechs at x 13 and 16.
/// </summary>
public class ToolTests
{
    public static List<string> Run(params string[] input)
    {
        var start = new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1.2" };
        return GameRun.Lines("-world data/worlds/tools.json", start.Concat(input).ToArray())
            .Where(l => !l.StartsWith("ui: UpdateIcons") && !l.StartsWith("ui: SetView")).ToList();
    }

    public static string Hold(int slot) => "ui ItemSlot.Drop \"Inventory_Slot_" + slot + "\" \"Toolbar_Slot_0\"";

    static int Count(List<string> lines, string line) => lines.Count(l => l == line);

    [Fact]
    public void ThePickDigsTheTileItsBeamHitsAndTheTileDropsIntoTheInventory()
    {
        var lines = Run(Hold(0), "mouse 11.5 20.5", "wait 0.1", "hold F", "wait 1", "release F", "wait 1.2", "hold D", "wait 0.3", "release D", "wait 0.2");

        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
        Assert.Contains("ui: updateAttributes \"ScienceXP\" \"1\"", lines);
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_14\" \"BLOCK_CLAY\" 1", lines);
    }

    [Fact]
    public void ReloadTurnsThePickToTheBackground()
    {
        // The beam first passes over the background clay, then digs it.
        var lines = Run(Hold(0), "mouse 8.5 21.5", "wait 0.1", "hold F", "wait 1", "release F", "wait 0.1", GameRun.Pos,
            "key R", "wait 0.1", "hold F", "wait 1", "release F", "wait 1.2", "hold A", "wait 0.3", "release A", "wait 0.2");
        int before = lines.FindIndex(l => l.StartsWith("ui: ReceiveChatLine \"Position"));

        Assert.DoesNotContain("steam: progress cTearingOpinion", lines.Take(before));
        Assert.Equal(1, Count(lines, "steam: progress cTearingOpinion"));
        Assert.Contains(lines, l => l.StartsWith("ui: ItemSlot.Update") && l.EndsWith("\"BLOCK_CLAY\" 1"));
    }

    [Fact]
    public void TilesOfARunningEventAreLockedUntilThePlayerLeavesIt()
    {
        var lines = Run(Hold(0), "hold A", "wait 0.9", "release A", "wait 0.3", "mouse 2.5 23.5", "wait 0.1", "hold F", "wait 1", "release F",
            "hold D", "wait 0.4", "release D", "wait 1.5", "hold F", "wait 1", "release F", "wait 0.1");
        int locked = lines.IndexOf("ui: banner.center \"LOCKED\" \"This section is locked due to Artifact\"");
        int done = lines.FindIndex(l => l.StartsWith("ui: OnPEInfoChange") && l.Contains("\"complete\":true"));

        Assert.True(locked >= 0 && done > locked, string.Join("\n", lines));
        Assert.Equal(1, Count(lines, "ui: banner.center \"LOCKED\" \"This section is locked due to Artifact\""));
        Assert.DoesNotContain("steam: progress cTearingOpinion", lines.Take(done));
        Assert.Contains("ui: updateAttributes \"ScienceXP\" \"1\"", lines.Skip(done));
    }

    [Fact]
    public void ScienceXPFromDiggingIsSpentOnResearch()
    {
        var lines = Run(Hold(0), "mouse 11.5 20.5", "wait 0.1", "hold F", "wait 1", "release F", "wait 0.1",
            "ui onScienceSpend \"BaseConstruction\"", "wait 0.05", "ui popup.answer 1 0", "wait 0.05");

        Assert.Contains("ui: popup.open 1 \"Spend SciXP?\" \"Spend 1 science XP to upgrade BaseConstruction to next knowledge level?\" [\"Yes\",\"No\"]", lines);
        Assert.Contains("ui: updateAttributes \"ScienceXP\" \"0\"", lines);
        Assert.Contains(lines, l => l.StartsWith("ui: updateKnowledges {\"category\":\"BaseConstruction\",\"currentXP\":1,"));
    }

    [Fact]
    public void TheSawCutsTheWholePlant()
    {
        var lines = Run(Hold(2), "mouse 6.5 23.5", "wait 0.1", "hold F", "wait 1", "release F", "wait 1.2", "hold A", "wait 0.4", "release A", "wait 0.2");

        // Two tiles of plant and the saw's dropMod of 1.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_15\" \"PLANT_FIBER\" 3", lines);
    }

    [Fact]
    public void ToxicRaisesTheBlastersDamage()
    {
        // Two shots: 10 damage each leave the 30-health dummy standing, 10 + 13 Toxic each kill it.
        string[] shoot = { "mouse 18.5 23.5", "wait 0.1", "hold F", "wait 0.3", "release F", "wait 0.3" };
        var plain = Run(new[] { Hold(3) }.Concat(shoot).ToArray());
        var toxic = Run(new[] { Hold(4) }.Concat(shoot).ToArray());

        Assert.DoesNotContain("log: Target Dummy died", plain);
        Assert.Contains("log: Target Dummy died", toxic);
    }

    [Fact]
    public void TheBlinkKitMovesThePlayerAlongItsVelocity()
    {
        var lines = Run("ui ItemSlot.Drop \"Inventory_Slot_5\" \"Gear_Slot_Kit1\"", "key F1", "wait 0.1", GameRun.Pos,
            "hold A", "wait 0.2", GameRun.Pos, "key F1", "wait 0.05", "release A", GameRun.Pos, "key F1", "wait 0.05", "wait 0.1");
        var positions = lines.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position")).ToList();

        // Standing still it does nothing; moving it blinks (the wall at x 0 stops the ninth tile);
        // at once again it is cooling down.
        Assert.Equal(new[] { "10.0, 22.2", "8.4, 22.2", "1.4, 22.2" }, positions.Select(p => p.Split(": ")[2].TrimEnd('"')));
        Assert.Single(lines, "ui: ActionSet.Trigger 0 \"KIT_BLINK\"");
    }
}
