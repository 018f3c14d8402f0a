/*
 * Drives the game through GameRun with scripted input and checks the lines it writes out: page
 * calls, hotkeys, popups, taking from a chest into a full inventory, the slow tower and a server
 * and client debug scene. Each script starts from the shared start sequence, then waits and issues
 * key, mouse, hold, ui or gui commands. The assertions look for exact lines, for their order by
 * index, or for the last line.
 */
using System.Linq;
using Xunit;

/// <summary>The page's calls, hotkeys and popups not met elsewhere, the slow tower and the network debug scene.</summary>
public class UIEventTests
{
    /// <summary>
    /// The page's readiness and initialize calls, with short waits between them, which every game
    /// script here opens with.
    /// </summary>
    static readonly string[] Start = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize" };

    [Fact]
    public void TakingAllFromAChestIntoAFullInventoryTellsTheChestIsTooHeavy()
    {
        // The player lands on 1600 copper ore, which fills the 32 inventory slots; the chest holds iron ore.
        var lines = GameRun.Lines("-world data/worlds/chest-full.json", Start.Concat(new[] { "wait 1", "mouse 8 9", "key E", "wait 0.1", "ui chestTakeAll", "wait 0.1" }).ToArray());

        // The 1600 copper ore over 32 slots is 50 a slot, so the last slot, index 31, being full
        // shows the inventory has no room before take-all.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_31\" \"ORE_COPPER\" 50", lines);
        Assert.Contains("ui: popup.open 1 \"Chest too heavy!\" \"The chest is too big to store in your inventory\" [\"Dang\"]", lines);
        // The chest's first slot was last updated still holding its 5 iron ore, so take-all moved
        // nothing out of it.
        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_0\" \"ORE_IRON\" 5", lines.Last(l => l.StartsWith("ui: ItemSlot.Update \"Chest_Slot_0\"")));
    }

    [Fact]
    public void TheSlowTowerHalvesTheSpeedOfTheSnailChasingThePlayer()
    {
        // The snail chases the player, who runs left from x 20 to x 8, at 4 units a second: it bites
        // 1.9 s after the player stops. The tower's first scan, 2 s after it is bought, finds it
        // within 10 units and halves its speed until the next scan: it bites a second later.
        var lines = GameRun.Lines("-world data/worlds/creatures-snail.json", Start.Concat(new[] {
            "wait 0.9", "ui placeable.message 1572882 \"TowerSelect_Slow\"", "hold A", "wait 1.5", "release A",
            "wait 2.4", "ui ReceiveChatLine \"now\"", "wait 1" }).ToArray());

        Assert.Contains("ui: placeable.message 1572882 [\"towerRebuild\",\"Slow\",0,15]", lines);
        // The shield falls from 25 to 20 only after the marker. Unslowed, the bite would come 1.9
        // s after the player stops, before the marker sent 2.4 s after release.
        int now = lines.IndexOf("ui: ReceiveChatLine \"Player: now\"");
        int bitten = lines.IndexOf("ui: updateShield 20 25");
        Assert.True(now > 0 && bitten > now, string.Join("\n", lines.Where(l => l.StartsWith("ui: updateShield") || l.Contains("Player: now"))));
    }

    [Fact]
    public void TheDebugSceneConnectsToItsServerAndStops()
    {
        // Two processes side by side: the server's script goes first, and each side's gui lines
        // come back separately.
        var (server, client) = GameRun.Beside("-scene testConnections", new[] { "gui Create Server", "wait 0.1" },
            "wait 0.1", "gui Connect to 127.0.0.1", "wait 1", "gui Stop", "wait 0.1");

        // The server alone sees the Stop as a Disconnect.
        Assert.Equal(new[] { "gui: ", "gui: Connect", "gui: Disconnect" }, server);
        Assert.Equal(new[] { "gui: ", "gui: Connect" }, client);
    }

    [Fact]
    public void PageCallsLogOpenAURLSendATicketTellThePatchTimeCancelAConnectAndExit()
    {
        // No server listens on a free port, so the connect can only be cancelled.
        int port = GameRun.FreePort();

        var lines = GameRun.Game("ui ConnectToServer \"127.0.0.1:" + port + "\"", "ui Cancel", "wait 0.5",
            "ui Debug \"error\" \"x is undefined\" \"ui.js\" 12", "ui Debug \"log\" \"hello\" \"ui.js\" 3",
            "ui OpenURL \"http://127.0.0.1/help\"", "ui SubmitSupportTicket \"a@b.c\" \"Stuck\" \"In a wall\"", "ui \"Patch Timer\"",
            "ui Exit", "ui ReceiveChatLine \"still here\"", "wait 0.1");
        // The patch timer counts the seconds to a fixed moment. The test takes its own count and
        // allows 100 s either way.
        double expected = (new System.DateTime(2014, 11, 13) - System.DateTime.Now).TotalSeconds;

        Assert.Contains("log: Connecting to 127.0.0.1:" + port, lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("log: Disconnected"));
        Assert.Contains("error: Javascript error: x is undefined at ui.js line number 12", lines);
        Assert.Contains("log: Javascript error: hello", lines);
        Assert.Contains("url: http://127.0.0.1/help", lines);
        Assert.Contains("log: support ticket: Stuck", lines);
        double patch = double.Parse(lines.Single(l => l.StartsWith("ui: Patch Timer returns ")).Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(patch, expected - 100, expected + 100);
        // Exit's log line stays last: the chat line sent after Exit writes nothing.
        Assert.Equal("log: Exit called from javascript context", lines.Last());
    }

    [Fact]
    public void HotkeysPopUpTheirPanelsButNotWhileATextFieldHasFocusNorTheOptimizerWhileWalking()
    {
        var lines = GameRun.Game("key I", "key C", "key L", "key O", "key K", "key P", "key Escape", "key U", "key H", "wait 0.05",
            "ui FocusTracker \"text\" \"chat\"", "key I", "wait 0.05", "ui FocusTracker \"\" \"\"", "key C", "wait 0.05",
            "hold D", "wait 0.2", "key U", "wait 0.05", "release D");

        Assert.Equal(new[] { "inventory", "cryopod", "tasklog", "social", "knowledge", "skiffpad", "optionmenu", "optimizer", "codex", "cryopod" },
            lines.Where(l => l.StartsWith("ui: popupPanel ")).Select(l => l.Split(' ')[2].Trim('"')));
    }
}
