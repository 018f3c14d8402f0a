/*
 * Scripts ui calls into the default game and checks the answers the page receives: chat echo and
 * unknown commands, settings and saved servers, the drop confirmation, emptying the trash,
 * inventory sizes and helmet, pausing, and claiming a task reward.
 */
using System.Linq;
using Xunit;

public class UIManagerTests
{
    [Fact]
    public void ChatLinesAndSlashCommands()
    {
        var lines = GameRun.Game("ui ReceiveChatLine \"hello\"", "ui ReceiveChatLine \"/nope\"", "wait 0.05");

        // Chat sent from the page comes back prefixed with "Player: ".
        Assert.Contains("ui: ReceiveChatLine \"Player: hello\"", lines);
        Assert.Contains(lines, l => l.StartsWith("ui: ReceiveChatLine \"Unknown command: /nope"));
    }

    [Fact]
    public void SettingsAreSetAndServersSavedAndDiscarded()
    {
        var lines = GameRun.Game("ui GetSettings",
            "ui SetSettings {\"toolbarInInventory\":false,\"reverseToolbar\":false,\"zoomSpeed\":11,\"detailMode\":\"Ultra\"}", "ui GetSettings",
            "ui SetSettings {\"toolbarInInventory\":true,\"reverseToolbar\":true,\"zoomSpeed\":12,\"detailMode\":\"Low\"}", "ui GetSettings",
            "ui SaveServer \"127.0.0.1:1337\" \"home\"", "ui SaveServer \"127.0.0.1:1400\" \"home\"", "ui GetServerSaveList",
            "ui DiscardSave \"home\"", "ui GetServerSaveList");

        // Before any SetSettings, zoom speed is 10 and detail is High.
        Assert.Contains("ui: GetSettings returns {\"toolbarInInventory\":false,\"reverseToolbar\":false,\"zoomSpeed\":10.0,\"detailMode\":\"High\"}", lines);
        // An unknown detail name keeps the detail mode.
        Assert.Contains("ui: GetSettings returns {\"toolbarInInventory\":false,\"reverseToolbar\":false,\"zoomSpeed\":11.0,\"detailMode\":\"High\"}", lines);
        Assert.Contains("ui: GetSettings returns {\"toolbarInInventory\":true,\"reverseToolbar\":true,\"zoomSpeed\":12.0,\"detailMode\":\"Low\"}", lines);
        // Saving a second address under the same nickname replaces the first, so only port 1400 is
        // listed; discarding the nickname then empties the list.
        Assert.Contains("ui: GetServerSaveList returns [{\"address\":\"127.0.0.1:1400\",\"nickname\":\"home\"}]", lines);
        Assert.Contains("ui: GetServerSaveList returns []", lines);
    }

    [Fact]
    public void DroppingAnItemAsksFirstThenPutsItInTheWorld()
    {
        // Each popup.answer names a popup by its number, 1 then 2, and a button index, where 1 is
        // Cancel and 0 is Drop; the final 2.5 s of D from about x 14 carries the player past the
        // drop point at x 30.
        var lines = GameRun.Game("hold D", "wait 0.5", "release D", "wait 0.1", "mouse 30 20",
            "ui DropItem \"Inventory_Slot_0\"", "wait 0.05", "ui popup.answer 1 1", "wait 0.05",
            "ui DropItem \"Inventory_Slot_0\"", "wait 0.05", "ui popup.answer 2 0", "wait 0.05",
            "hold D", "wait 2.5", "release D", "wait 0.1");
        var slot0 = lines.Where(l => l.StartsWith("ui: ItemSlot.Update \"Inventory_Slot_0\"")).ToList();

        Assert.Contains("ui: popup.open 1 \"Drop item\" \"Are you sure you want to drop Copper Ore (3\" [\"Drop\",\"Cancel\"]", lines);
        // Cancelled, then dropped at the mouse; walking there picks it up again.
        Assert.Equal(new[] {
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 3",
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"\" 0",
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 3" }, slot0);
    }

    [Fact]
    public void TrashIsEmptied()
    {
        var lines = GameRun.Game("hold D", "wait 0.5", "release D", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Trash\"", "ui EmptyTrash", "wait 0.05");

        Assert.Contains("ui: ItemSlot.Update \"Trash\" \"ORE_COPPER\" 3", lines);
        // Only the last Trash update is checked: the ore arrives, then EmptyTrash leaves the slot
        // empty.
        Assert.Equal("ui: ItemSlot.Update \"Trash\" \"\" 0", lines.Last(l => l.StartsWith("ui: ItemSlot.Update \"Trash\"")));
    }

    [Fact]
    public void InventorySizesHelmetAndWindowPositions()
    {
        var lines = GameRun.Game("ui \"Inventory Max Size\"", "ui \"Inventory Current Size\"", "ui SetHelmet",
            "ui changeWindowPosition \"chest\" \"12.5px\" \"30px\"", "ui RequestAllPlayerData", "wait 0.05");

        // 128 and 32 are the answers to the two size queries, and the window position comes back
        // as numbers at RequestAllPlayerData.
        Assert.Contains("ui: Inventory Max Size returns 128", lines);
        Assert.Contains("ui: Inventory Current Size returns 32", lines);
        Assert.Contains("ui: updateHelmet false", lines);
        Assert.Contains("ui: changeWindowPosition \"chest\" 12.5 30", lines);
    }

    [Fact]
    public void PauseStopsTheGame()
    {
        var lines = GameRun.Game("ui PauseGame", "hold D", "wait 0.5", GameRun.Pos, "ui UnpauseGame", "wait 0.5", "release D", GameRun.Pos, "wait 0.05");
        var positions = lines.Where(l => l.StartsWith("ui: ReceiveChatLine \"Position")).ToList();

        // While paused, half a second of D leaves x at 10.0; after UnpauseGame the same half
        // second moves it 4 units, to 14.0.
        Assert.Equal("ui: ReceiveChatLine \"Position: 10.0, 22.2\"", positions[0]);
        Assert.Equal("ui: ReceiveChatLine \"Position: 14.0, 22.2\"", positions[1]);
    }

    [Fact]
    public void ATaskRewardIsClaimedIntoTheInventory()
    {
        var lines = GameRun.Game("ui OnBillboardTake \"QUEST_CHARACTER\" 6043", "wait 0.05",
            "ui UpdateQuestUIMessage \"characterpanel\"", "wait 0.05", "ui ClaimItemRewards 0", "wait 0.05");

        Assert.Contains("ui: Rewards.Update [\"ORE_COPPER\"] [1]", lines);
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 1", lines);
        // Claiming index 0 moves the copper into slot 0 and leaves the reward list empty.
        Assert.Equal("ui: Rewards.Update [] []", lines.Last(l => l.StartsWith("ui: Rewards.Update")));
    }
}
