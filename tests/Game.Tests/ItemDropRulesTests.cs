/*
 * Drives the game with GameRun.Game input scripts and reads back the emitted ui: ItemSlot.Update
 * lines to check which items a slot accepts and how drops move stacks between slots. Slot narrows
 * the output to one slot's updates in the order they came, so each assertion sees only that slot's
 * history.
 */
using System.Linq;
using Xunit;

public class ItemDropRulesTests
{
    /// <summary>
    /// The closing quote after the slot name is part of the prefix, so "Inventory_Slot_1" does not
    /// also match updates of "Inventory_Slot_10".
    /// </summary>
    static string[] Slot(System.Collections.Generic.List<string> lines, string slot)
    {
        return lines.Where(l => l.StartsWith("ui: ItemSlot.Update \"" + slot + "\"")).ToArray();
    }

    [Fact]
    public void GearSlotsTakeOnlyGearOfTheirKind()
    {
        // Slot 0 gets the jetpack suit (base outfit gear), slot 1 the ore.
        var lines = GameRun.Game("hold A", "wait 0.4", "release A", "hold D", "wait 0.9", "release D", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_1\" \"Gear_Slot_Back\"", "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Gear_Slot_Helmet\"",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Gear_Slot_Back\"", "wait 0.05");

        // Exactly one update for the back slot: the ore dropped there first produces none, and
        // only the jetpack lands, with count 1.
        Assert.Equal(new[] { "ui: ItemSlot.Update \"Gear_Slot_Back\" \"GEAR_JETPACK\" 1" }, Slot(lines, "Gear_Slot_Back"));
        // The jetpack is refused by the helmet slot, so that slot is never updated at all.
        Assert.Empty(Slot(lines, "Gear_Slot_Helmet"));
    }

    [Fact]
    public void EqualStacksMergeAndTheToolbarOnlyReferences()
    {
        var lines = GameRun.Game("hold D", "wait 0.3", "release D", "wait 0.1", "mouse 15 23", "key E", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Chest_Slot_0\"",
            "ui OnBillboardTake \"QUEST_CHARACTER\" 6043", "wait 0.05", "ui UpdateQuestUIMessage \"characterpanel\"", "wait 0.05",
            "ui ClaimItemRewards 0", "wait 0.05",
            "ui ItemSlot.Drop \"Chest_Slot_0\" \"Inventory_Slot_0\"", "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Toolbar_Slot_2\"", "wait 0.05");

        // Last is taken because the slot is updated several times in the run; only its final
        // content, the merged stack of 4, is checked.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 4", Slot(lines, "Inventory_Slot_0").Last());
        // The chest slot ends empty with count 0 once its stack has been merged into inventory
        // slot 0.
        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_0\" \"\" 0", Slot(lines, "Chest_Slot_0").Last());
        // The toolbar shows the same item and count while inventory slot 0 still holds its 4, so
        // the drop onto the toolbar did not take the stack out of the inventory.
        Assert.Equal("ui: ItemSlot.Update \"Toolbar_Slot_2\" \"ORE_COPPER\" 4", Slot(lines, "Toolbar_Slot_2").Last());
    }
}
