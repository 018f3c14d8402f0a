/*
 * Sends UI calls straight to the game with GameRun.Game and checks the answers it emits: stats for
 * attribute and knowledge requests, a quest taken and aborted, and maps saved as inventory items.
 * Each test only looks for lines in the output, so other output does not matter.
 */
using System.Linq;
using Xunit;

public class PanelTests
{
    [Fact]
    public void StatsAnswerAttributeAndKnowledgeRequests()
    {
        var lines = GameRun.Game("ui onRequestAttribute \"speed\"", "ui onRequestAttribute \"Nothing\"",
            "ui onRequestKnowledge \"baseconstruction\"", "ui onRequestKnowledge \"Nothing\"");

        // A known attribute answers with its value as a string.
        Assert.Contains("ui: onRequestAttribute returns \"8\"", lines);
        // An unknown attribute answers with a single space, not an empty string.
        Assert.Contains("ui: onRequestAttribute returns \" \"", lines);
        // Only the start of the record is checked, up to its nextXP.
        Assert.Contains(lines, l => l.StartsWith("ui: onRequestKnowledge returns {\"category\":\"BaseConstruction\",\"currentXP\":0,\"nextXP\":100,"));
        // An unknown knowledge name gets a record with null category, markers and tooltip and
        // every number 0.
        Assert.Contains("ui: onRequestKnowledge returns {\"category\":null,\"currentXP\":0,\"nextXP\":0,\"lastXP\":0,\"rank\":0,\"markers\":null,\"tooltip\":null}", lines);
    }

    [Fact]
    public void AnAbortedTaskLeavesTheList()
    {
        // The quest is taken from the billboard and then aborted.
        var lines = GameRun.Game("ui OnBillboardTake \"QUEST_CHARACTER\" 6043", "wait 0.05", "ui OnTaskAbort \"QUEST_CHARACTER\"", "wait 0.05");

        Assert.Contains("ui: OnBillboardTake \"QUEST_CHARACTER\" 6043", lines);
        Assert.Contains(lines, l => l.StartsWith("ui: OnTaskAdded {\"guid\":\"QUEST_CHARACTER\""));
        // The abort ends the task with state Aborted.
        Assert.Contains(lines, l => l.StartsWith("ui: OnTaskCompleted {\"guid\":\"QUEST_CHARACTER\"") && l.Contains("\"state\":\"Aborted\""));
    }

    [Fact]
    public void MapsAreSavedAsInventoryItemsByName()
    {
        // Three saves under two names, the first name saved twice.
        var lines = GameRun.Game("ui SaveMap \"m1\" \"{}\"", "ui SaveMap \"m1\" \"[1]\"", "ui SaveMap \"m2\" \"[2]\"", "wait 0.05");
        var saved = lines.Where(l => l.StartsWith("ui: ItemSlot.Update \"Inventory_Slot_")).ToList();

        // Exactly two inventory updates: saving m1 again fills no new slot; the item names are
        // kept as the game emits them.
        Assert.Equal(new[] {
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"Assets/Scripts/MapUIAPI.cs\" 1",
            "ui: ItemSlot.Update \"Inventory_Slot_1\" \"Assets/Scripts/MapUIAPI.cs\" 1" }, saved);
        // The same run emits a single red icon at (10, 22.2) and a view on that point.
        Assert.Contains("ui: UpdateIcons [{\"colorName\":\"#f00\",\"x\":10,\"y\":22.2}]", lines);
        Assert.Contains("ui: SetView 10 22.2 45", lines);
    }
}
