/*
 * Drives the default world with scripted input through GameRun.Game and checks the player's motion
 * from the position lines read back: walking, jumps, ledge grace, dropping through a platform,
 * jetpack lift, use range, zoom and toolbar keys. The y axis grows downward, so a smaller y is
 * higher and 22.2 is standing on the ground.
 */
using System.Linq;
using Xunit;

public class PlayerControlTests
{
    [Fact]
    public void WalkingMovesThePlayerAndPicksUpTheItemOnTheGround()
    {
        // Half a second of D from the start at x 10 ends near x 14, on the way picking up the
        // copper ore that lies there.
        var lines = GameRun.Game("hold D", "wait 0.5", "release D", "wait 0.1", GameRun.Pos, "wait 0.05");
        float[] pos = GameRun.Position(lines);

        Assert.InRange(pos[0], 13.5f, 14.5f);
        Assert.Equal(22.2f, pos[1], 1);
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 3", lines);
    }

    [Fact]
    public void ReleasingJumpEarlyGivesAShortHopAndAJumpStaysOnAMomentOffALedge()
    {
        float held = GameRun.Position(GameRun.Game("hold Space", "wait 0.3", GameRun.Pos, "wait 0.05"))[1];
        float tapped = GameRun.Position(GameRun.Game("key Space", "wait 0.3", GameRun.Pos, "wait 0.05"))[1];
        // A second press in the air, within a second of the jump, does not jump again.
        float pressedTwice = GameRun.Position(GameRun.Game("key Space", "wait 0.1", "key Space", "wait 0.2", GameRun.Pos, "wait 0.05"))[1];
        float landed = GameRun.Position(GameRun.Game("key Space", "wait 1.5", GameRun.Pos, "wait 0.05"))[1];
        // Off the platform's right edge, falling, a press within the grace second still jumps.
        float offLedge = GameRun.Position(GameRun.Game("hold D", "wait 1.5", "release D", "hold Space", "wait 0.6", "release Space", "wait 1",
            "hold D", "wait 0.9", "key Space", "wait 0.2", GameRun.Pos, "wait 0.05"))[1];

        // After 0.9 s of D from the platform at y 19.2, a y under 20.5 means the late press still
        // lifted the player.
        Assert.True(offLedge < 20.5f, "off the ledge at " + offLedge);
        // Holding Space keeps the rise going while a single press cuts it short, so held ends
        // higher, with the smaller y.
        Assert.True(held < tapped, held + " should be above " + tapped);
        Assert.True(tapped < 22.2f);
        Assert.True(pressedTwice >= tapped, pressedTwice + " should not be above " + tapped);
        Assert.Equal(22.2f, landed, 1);
    }

    [Fact]
    public void DroppingThroughAPlatformLandsOnTheGround()
    {
        // 1.5 s of D from x 10 gives the x 22.0 checked below, and the jump then lands on the
        // platform at y 19.2.
        var onPlatform = GameRun.Game("hold D", "wait 1.5", "release D", "hold Space", "wait 0.6", "release Space", "wait 1", GameRun.Pos, "wait 0.05",
            "key S", "wait 1", GameRun.Pos, "wait 0.05");
        var positions = onPlatform.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position")).ToList();

        Assert.Equal("ui: ReceiveChatLine \"Position: 22.0, 19.2\"", positions[0]);
        Assert.Equal("ui: ReceiveChatLine \"Position: 22.0, 22.2\"", positions[1]);
    }

    [Fact]
    public void TheJetpackLiftsOnlyWithGearInTheBackSlot()
    {
        // A second press in the air starts the jetpack, with gear in the back slot.
        string[] flight = { "hold Space", "wait 0.5", "release Space", "wait 0.1", "hold Space", "wait 1", GameRun.Pos, "wait 0.05" };
        // Without back gear the second press does nothing, so after the 1 s hold the player stands
        // at 22.2 again.
        float bare = GameRun.Position(GameRun.Game(flight))[1];
        float suited = GameRun.Position(GameRun.Game(new[] { "hold A", "wait 0.4", "release A", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Gear_Slot_Back\"" }.Concat(flight).ToArray()))[1];

        Assert.Equal(22.2f, bare, 1);
        Assert.True(suited < 21f, "suited at " + suited);
    }

    [Fact]
    public void UseOpensAPlaceableWithinFiveUnitsAndBannersBeyond()
    {
        var far = GameRun.Game("mouse 15 23", "key E", "wait 0.1");
        // From x 10 the chest at (15, 23) is out of reach; 0.3 s of walking right brings it within
        // range.
        var near = GameRun.Game("hold D", "wait 0.3", "release D", "wait 0.1", "mouse 15 23", "key E", "wait 0.1");

        Assert.Contains(far, l => l.StartsWith("ui: banner.center \"Too far from Small Chest.\""));
        Assert.DoesNotContain(far, l => l.StartsWith("ui: openChest"));
        Assert.Contains("ui: openChest 917526 16", near);
    }

    [Fact]
    public void ZoomAndToolbarKeys()
    {
        var lines = GameRun.Game("hold Z", "wait 1", "release Z", "wait 0.1", "key Alpha3", "wait 0.1");
        // The zoom is the fifth space-separated token of the last SetView line.
        float zoom = lines.Where(l => l.StartsWith("ui: SetView ")).Select(l => float.Parse(l.Split(' ')[4], System.Globalization.CultureInfo.InvariantCulture)).Last();

        Assert.InRange(zoom, 39f, 41f);
        Assert.Contains(lines, l => l.StartsWith("ui: Toolbar.Select 2"));
    }
}
