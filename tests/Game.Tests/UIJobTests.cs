/*
 * Runs the game through GameRun with scripted ui calls and input, and checks what the page gets
 * back: window positions kept across two runs in one temporary folder, toolbar scrolling, the
 * video player, a saved map item, hover text, and billboard listings timing out.
 */
using System.IO;
using System.Linq;
using Xunit;

public class UIJobTests
{
    static readonly string[] Start = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 0.5" };

    [Fact]
    public void WindowPositionsAreSavedAtQuit()
    {
        // Both runs share this folder, so the position set in the first run is read back by the
        // second.
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        GameRun.LinesIn(dir, "", Start.Append("ui changeWindowPosition \"chest\" \"12.5px\" \"30px\"").ToArray());
        var lines = GameRun.LinesIn(dir, "", Start.Append("ui RequestAllPlayerData").ToArray());

        // The "12.5px" and "30px" strings come back as plain numbers.
        Assert.Contains("ui: changeWindowPosition \"chest\" 12.5 30", lines);
    }

    [Fact]
    public void TheMouseWheelShiftsTheToolbar()
    {
        var lines = GameRun.Game("scroll -1", "wait 0.1", "scroll 1", "wait 0.1", "scroll 1", "wait 0.1");

        // From slot 0, scroll -1 selects 1, scroll 1 returns to 0, and the next scroll 1 wraps
        // round to 8.
        Assert.Equal(new[] { "ui: Toolbar.Select 1 false", "ui: Toolbar.Select 0 false", "ui: Toolbar.Select 8 false" },
            lines.Where(l => l.StartsWith("ui: Toolbar.Select")).TakeLast(3));
    }

    [Fact]
    public void PlayVideoRunsThePlayerBesideTheGame()
    {
        var lines = GameRun.Game("ui PlayVideo \"intro\"", "wait 0.05");

        Assert.Contains("video: -videopath intro", lines);
        Assert.Contains("ui: popup.open 1 \"ALERT\" \"Video played\" [\"OK\"]", lines);
    }

    [Fact]
    public void ASavedMapIsMovedUsedFromTheToolbarAndDropped()
    {
        var lines = GameRun.Game("ui SaveMap \"home\" \"{}\"", "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Toolbar_Slot_0\"", "click 0", "wait 0.05",
            "mouse 30 20", "ui DropItem \"Inventory_Slot_0\"", "wait 0.05");

        Assert.Contains("ui: ItemSlot.Update \"Toolbar_Slot_0\" \"Assets/Scripts/MapUIAPI.cs\" 1", lines);
        Assert.Contains("ui: LoadMap \"home\" \"{}\"", lines);
        Assert.Contains("ui: popup.open 1 \"Drop item\" \"Are you sure you want to drop home (1\" [\"Drop\",\"Cancel\"]", lines);
    }

    [Fact]
    public void TheHoverTextOfThePlaceableUnderTheMouseReachesThePage()
    {
        var lines = GameRun.Game("mouse 15 23", "wait 0.05", "ui placeable.message 917526 \"chest:Ore\"", "wait 0.05", "mouse 30 20", "wait 0.05");

        // First comes the chest's name, next the text set by the "chest:Ore" message, and then an
        // empty string once the mouse is away.
        Assert.Equal(new[] { "ui: placeable.hover \"Small Chest\"", "ui: placeable.hover \"Ore\"", "ui: placeable.hover \"\"" },
            lines.Where(l => l.StartsWith("ui: placeable.hover")).TakeLast(3));
    }

    [Fact]
    public void ABillboardListingIsRemovedWhenItsTimeRunsOut()
    {
        // Every listing stays Billboard.ListingTime (an hour of game time).
        var lines = GameRun.Game("wait 3579", GameRun.Pos, "wait 41");
        int asked = lines.FindIndex(l => l.StartsWith("ui: ReceiveChatLine \"Position"));

        // The 3579 s before the marker plus the 41 s after it straddle the hour, and since both
        // removals fall after the marker, none came earlier.
        Assert.Equal(2, lines.Skip(asked).Count(l => l.StartsWith("ui: OnBillboardRemove")));
        Assert.Equal(2, lines.Count(l => l.StartsWith("ui: OnBillboardRemove")));
    }
}
