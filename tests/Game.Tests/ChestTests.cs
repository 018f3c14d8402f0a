/*
 * Tests chests by running the game on scripted input lines through GameRun.Game and checking the
 * ui lines it prints.
 */
using System.Linq;
using Xunit;

public class ChestTests
{
    /// <summary>
    /// Walks right for 0.3 s (18 frames at 60 a second), points the mouse at (15, 23) and taps E to
    /// open the chest.
    /// </summary>
    static readonly string[] OpenChest = { "hold D", "wait 0.3", "release D", "wait 0.1", "mouse 15 23", "key E", "wait 0.1" };

    [Fact]
    public void ItemsGoIntoTheChestAndTakeAllBringsThemBack()
    {
        var lines = GameRun.Game(OpenChest.Concat(new[] {
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Chest_Slot_0\"", "wait 0.05", "ui chestTakeAll", "wait 0.05" }).ToArray());
        var moves = lines.SkipWhile(l => !l.StartsWith("ui: openChest")).ToList();

        // Dragging moves 3 copper ore from inventory slot 0 into chest slot 0, and take all moves
        // them back; UpdateIcons and SetView lines are left out of the comparison.
        Assert.Equal(new[] {
            "ui: openChest 917526 16",
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"\" 0",
            "ui: ItemSlot.Update \"Chest_Slot_0\" \"ORE_COPPER\" 3",
            "ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_COPPER\" 3",
            "ui: ItemSlot.Update \"Chest_Slot_0\" \"\" 0" }, moves.Where(l => !l.StartsWith("ui: UpdateIcons") && !l.StartsWith("ui: SetView")));
    }

    [Fact]
    public void TheChestClosesWhenItsOpenerWalksAway()
    {
        var stay = GameRun.Game(OpenChest.Concat(new[] { "wait 1" }).ToArray());
        var leave = GameRun.Game(OpenChest.Concat(new[] { "hold A", "wait 1", "release A", "wait 0.1" }).ToArray());

        Assert.DoesNotContain("ui: closeChest", stay);
        Assert.Contains("ui: closeChest", leave);
    }
}
