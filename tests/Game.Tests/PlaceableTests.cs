/*
 * Runs the game on the placeables world and drives each placeable through its UI messages: chests,
 * item feeder, item processor, matrix processor, matter recombiner, command center, teleporter,
 * towers and the NPC spawner. Run adds the handshake and a 1.5 s landing, UseAt walks right to a
 * placeable and presses E on it, and Message builds the ui placeable.message call for the
 * placeable at a tile. Tests usually chain these with Then in the order the game must see them,
 * then check the ItemSlot.Update and placeable.message lines. Item counts in the assertions follow
 * from the items the player picked up on landing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// The placeables of data/worlds/placeables.json. The player lands at x 10 on the items lying
/// there (12 iron ore, 3 blue crystals, 75 refined iron in two stacks, 40 charge, 4 element115, a
/// command center, a teleporter, 20 refined copper and a station blink kit) and walks right at 8
/// units a second. A placeable's id on the UI page is x * 65536 + y of its top-left tile.
/// </summary>
public class PlaceableTests
{
    /// <summary>
    /// UpdateIcons and SetView lines are filtered out, so they never turn up in the Last lookups or
    /// the sequence checks below.
    /// </summary>
    static List<string> Run(params string[] input)
    {
        // The 1.5 s at the end leaves time to land and pick up the items before the test's input.
        var start = new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1.5" };
        return GameRun.Lines("-world data/worlds/placeables.json", start.Concat(input).ToArray())
            .Where(l => !l.StartsWith("ui: UpdateIcons") && !l.StartsWith("ui: SetView")).ToList();
    }

    /// <summary>Walks right from x 10 to x, then puts the mouse on (x, 23) and presses E.</summary>
    static string[] UseAt(float x)
    {
        // The walk time is distance over 8 units a second: UseAt(26.5f) holds D for 16.5 / 8 =
        // 2.0625 s. InvariantCulture keeps the decimal point a '.' on any locale.
        string wait = ((x - 10) / 8).ToString(CultureInfo.InvariantCulture);
        return new[] { "hold D", "wait " + wait, "release D", "mouse " + x.ToString(CultureInfo.InvariantCulture) + " 23", "key E", "wait 0.1" };
    }

    /// <summary>
    /// The id is x * 65536 + y: Message(26, 22, ...) goes to 26 * 65536 + 22 = 1703958, the id in
    /// the feeder's replies.
    /// </summary>
    static string Message(int x, int y, string text) => "ui placeable.message " + (x * 65536 + y) + " \"" + text + "\"";

    /// <summary>
    /// Keeps first's steps ahead of more, so the order of the inputs is the order of the call.
    /// </summary>
    static string[] Then(string[] first, params string[] more) => first.Concat(more).ToArray();

    [Fact]
    public void ChestDepositTopsUpTheChestStacksOnItsRow()
    {
        // 17.5 is reached after 7.5 / 8 = 0.9375 s of walking.
        var lines = Run(UseAt(17.5f));

        // The left chest held 45 of 50 ore and 2 crystals: 5 ore and all 3 crystals go in.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_IRON\" 7", lines);
        // Count 0 and an empty name mean the crystal slot was emptied.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_1\" \"\" 0", lines);
    }

    [Fact]
    public void ChestRetrieveTopsUpTheInventoryLeavingOneInEachChestStack()
    {
        var lines = Run(UseAt(19.5f));

        // The chest's 45 ore fill the inventory's 12 up to a stack of 50.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_IRON\" 50", lines.Last(l => l.Contains("Inventory_Slot_0")));
        // 1 of the left chest's 2 crystals, 29 of the right one's 30.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_1\" \"CRYSTAL_BLUE\" 33", lines.Last(l => l.Contains("Inventory_Slot_1")));
    }

    [Fact]
    public void ItemFeederTakesWhatItNeedsAndReturnsTheRest()
    {
        // The ore goes into the feeder's input before Transform is sent to it at (26, 22).
        var lines = Run(Then(UseAt(26.5f), "ui ItemSlot.Drop \"Inventory_Slot_0\" \"ItemFeeder_Input_1\"", "wait 0.05",
            Message(26, 22, "Transform"), "wait 0.1"));

        // The feeder's screen asks for 5 ore.
        Assert.Contains("ui: placeable.message 1703958 [\"SetScreenName\",\"(5)Iron Ore Needed\"]", lines);
        // Of the 12 ore dropped in, 12 - 5 = 7 come back as the reward.
        Assert.Contains("ui: Rewards.Update [\"ORE_IRON\"] [7]", lines);
        Assert.Equal("ui: placeable.message 1703958 [\"Close\"]", lines.Last(l => l.StartsWith("ui: placeable.message")));
    }

    [Fact]
    public void ItemFeederRefusesOtherItems()
    {
        // Inventory slots 1 and 2 hold the crystals and the first refined iron stack, neither of
        // them the ore the feeder wants.
        var lines = Run(Then(UseAt(26.5f), "ui ItemSlot.Drop \"Inventory_Slot_1\" \"ItemFeeder_Input_1\"",
            "ui ItemSlot.Drop \"Inventory_Slot_2\" \"ItemFeeder_Input_1\"", Message(26, 22, "Transform"), "wait 0.1"));

        // Neither drop reaches the input slot.
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: ItemSlot.Update \"ItemFeeder_Input_1\""));
        // Transform does not close the feeder with an empty input.
        Assert.DoesNotContain("ui: placeable.message 1703958 [\"Close\"]", lines);
    }

    [Fact]
    public void ItemProcessorTurnsFiveOreIntoABarWhenPowered()
    {
        // Two Process calls with a short wait between them, then the output is dropped back into
        // inventory slot 0.
        var lines = Run(Then(UseAt(31f), "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Factory_Input_1\"", "wait 0.05",
            Message(30, 22, "Process"), "wait 0.05", Message(30, 22, "Process"), "wait 0.05",
            "ui ItemSlot.Drop \"Factory_Output\" \"Inventory_Slot_0\"", "wait 0.05"));

        Assert.Contains("ui: placeable.message 1966102 [\"SetScreenName\",\"Ore\"]", lines);
        // 12 ore less 2 bars of 5 leaves 2 in the input.
        Assert.Contains("ui: ItemSlot.Update \"Factory_Input_1\" \"ORE_IRON\" 2", lines);
        // The second Process finds the output still full.
        Assert.Contains(lines, l => l.Contains("Empty or move the output resource to continue"));
        // The bars land in slot 0, which the ore emptied.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_0\" \"BAR_IRON\" 2", lines);
    }

    [Fact]
    public void ItemProcessorWithoutPowerDoesNotOpenAndLeavingDropsItsContents()
    {
        // The processor at x 34 has no power.
        var unpowered = Run(UseAt(35f));
        // The player walks 4 units left and back, with the ore still in the processor.
        var left = Run(Then(UseAt(31f), "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Factory_Input_1\"",
            "hold A", "wait 0.5", "release A", "wait 0.1", "hold D", "wait 0.5", "release D", "wait 1.5"));

        // 34 * 65536 + 22 = 2228246: the unpowered processor never shows its screen.
        Assert.DoesNotContain(unpowered, l => l.StartsWith("ui: placeable.message 2228246 [\"SetScreenName\""));
        // Walking away closes the processor's screen.
        Assert.Contains("ui: placeable.message 1966102 [\"Close\"]", left);
        // The dropped ore lies on the ground; the player walks back over it.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_IRON\" 12", left.Last(l => l.Contains("Inventory_Slot_0")));
    }

    [Fact]
    public void ItemProcessorFillTakesOreFromTheInventory()
    {
        // Filling again gives back what the slot held first: nothing is lost.
        var lines = Run(Then(UseAt(31f), Message(30, 22, "Fill all 2"), "wait 0.05", Message(30, 22, "Fill all 2"), "wait 0.05"));

        // The input holds 10 and the inventory 2: the 12 ore in all.
        Assert.Equal("ui: ItemSlot.Update \"Factory_Input_1\" \"ORE_IRON\" 10", lines.Last(l => l.Contains("\"Factory_Input_1\"")));
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_IRON\" 2", lines.Last(l => l.Contains("\"Inventory_Slot_0\"")));
    }

    [Fact]
    public void MatrixProcessorMakesTheRecipesOutputFromTheSmallestInput()
    {
        // Ore in input 1 and crystals in input 2, then start.
        var lines = Run(Then(UseAt(39f), "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Factory_Input_1\"",
            "ui ItemSlot.Drop \"Inventory_Slot_1\" \"Factory_Input_2\"", Message(38, 22, "start"), "wait 0.05"));

        // The decal names both inputs of the recipe it matched.
        Assert.Contains("ui: placeable.message 2490390 [\"showMcsDecal\",\"Iron\",\"Crystal\"]", lines);
        // 3 crystals make 3 alloy, so 3 of the 12 ore are used and 9 stay.
        Assert.Contains("ui: ItemSlot.Update \"Factory_Input_1\" \"ORE_IRON\" 9", lines);
        // The output is as large as the smaller input, the 3 crystals.
        Assert.Contains("ui: ItemSlot.Update \"Factory_Output\" \"ALLOY_BLUE\" 3", lines);
    }

    [Fact]
    public void MatrixProcessorRefusesItemsAndCombinationsOfNoRecipe()
    {
        // Refined iron into input 2 first, then ore into input 1.
        var lines = Run(Then(UseAt(39f), "ui ItemSlot.Drop \"Inventory_Slot_2\" \"Factory_Input_2\"",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Factory_Input_1\"", Message(38, 22, "start"), "wait 0.05"));

        // The refined iron is refused by input 2.
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: ItemSlot.Update \"Factory_Input_2\""));
        // Ore alone matches no recipe, so start asks to check the input.
        Assert.Contains(lines, l => l.Contains("Please check input."));
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: ItemSlot.Update \"Factory_Output\""));
    }

    [Fact]
    public void MatrixProcessorAutofillTakesTheFirstRecipesInputs()
    {
        // autofill:4 is sent twice.
        var lines = Run(Then(UseAt(39f), Message(38, 22, "autofill:4"), "wait 0.05", Message(38, 22, "autofill:4"), "wait 0.05"));

        // The second autofill adds nothing: 4 in the input and 12 - 4 = 8 left.
        Assert.Equal("ui: ItemSlot.Update \"Factory_Input_1\" \"ORE_IRON\" 4", lines.Last(l => l.Contains("\"Factory_Input_1\"")));
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_0\" \"ORE_IRON\" 8", lines.Last(l => l.Contains("\"Inventory_Slot_0\"")));
        // Only 3 crystals are there, fewer than the 4 asked for, so all 3 go in.
        Assert.Contains("ui: ItemSlot.Update \"Factory_Input_2\" \"CRYSTAL_BLUE\" 3", lines);
    }

    [Fact]
    public void MatrixProcessorBookUnlocksEveryPageAndOpensTheCodex()
    {
        // The 2 s wait comes before book is sent twice.
        var lines = Run(Then(UseAt(39f), "wait 2", Message(38, 22, "book"), "wait 0.05", Message(38, 22, "book"), "wait 0.05"));

        // Page 0 with the banner on the first book, page 1 on the second, and no second banner.
        Assert.Equal(new[] {
            "ui: updateCodex \"LORE_MATRIX\" \"Matrix Manual\" 0 \"Inputs\" \"Five inputs, one output.\"",
            "ui: banner.popup \"Entry Acquired\"",
            "ui: updateCodex \"LORE_MATRIX\" \"Matrix Manual\" 1 \"Recipes\" \"Ore and crystal make alloy.\"" },
            lines.Where(l => l.StartsWith("ui: updateCodex") || l.StartsWith("ui: banner.popup")));
        // The book also opens the codex on that entry.
        Assert.Contains("ui: codexSelect \"LORE_MATRIX\"", lines);
    }

    [Fact]
    public void MatterRecombinerForgesTwoStacksIntoOne()
    {
        // Refined iron into input 1, the ore into input 2, then the second refined iron stack into
        // input 2.
        var lines = Run(Then(UseAt(42.5f), "ui ItemSlot.Drop \"Inventory_Slot_2\" \"Recombiner_Input_1\"",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Recombiner_Input_2\"", "ui ItemSlot.Drop \"Inventory_Slot_3\" \"Recombiner_Input_2\"",
            Message(42, 22, "forge"), "wait 0.05"));

        // The decal is shown with true for the matching pair.
        Assert.Contains("ui: placeable.message 2752534 [\"showMcsDecal\",true]", lines);
        // The ore never lands in input 2.
        Assert.DoesNotContain("ui: ItemSlot.Update \"Recombiner_Input_2\" \"ORE_IRON\" 12", lines);
        // Both refined iron stacks come out as one stack of 75.
        Assert.Contains("ui: ItemSlot.Update \"Recombiner_Output\" \"REFINED_IRON\" 75", lines);
    }

    [Fact]
    public void CommandCenterListsTheOtherCommandCentersAndWarpsThere()
    {
        // The list is reloaded, then the rename message is sent with id 0, and the player's
        // position is read after 1 s.
        var lines = Run(Then(UseAt(53.5f), Message(52, 21, "CLIENT_RELOAD_TELEPORTER_LIST"), "wait 0.05",
            Message(52, 21, "CLIENT_RENAME_COMMAND_CENTER|0"), "wait 1", GameRun.Pos));

        // Using the command center sends the access message first.
        Assert.Contains("ui: placeable.message 3407893 [\"CLIENT_ACCESS_COMMAND_CENTER\"]", lines);
        // Both entries carry an id, a name and the point to warp to.
        Assert.Contains("ui: placeable.message 3407893 [\"CLIENT_RELOAD_TELEPORTER_LIST\",[{\"id\":0,\"name\":\"Outpost : [231, 22]\",\"posX\":231.5,\"posY\":22.5},{\"id\":1,\"name\":\"Module Pad | 191, 23\",\"posX\":191,\"posY\":23.5}]]", lines);
        // The player ends at x 231.5, the posX of entry 0.
        Assert.Equal(231.5f, GameRun.Position(lines)[0]);
    }

    [Fact]
    public void TeleporterListsTheOtherPadsTeleportsAndRenames()
    {
        // Renamed to Home, then teleport:5, which names no listed pad, then teleport:0 to the far
        // pad; there the far pad's list is asked for.
        var lines = Run(Then(UseAt(58f), Message(57, 23, "setname:Home"), Message(57, 23, "updatetext"), "wait 0.05",
            Message(57, 23, "teleport:5"), Message(57, 23, "teleport:0"), "wait 1", GameRun.Pos,
            "mouse 151 23.5", "key E", "wait 0.05", Message(150, 23, "updatetext"), "wait 0.05"));

        // Using the pad sends activate.
        Assert.Contains("ui: placeable.message 3735575 [\"activate\"]", lines);
        // The home pad lists only the far pad, as id 0.
        Assert.Contains("ui: placeable.message 3735575 [\"updatetext\",[{\"id\":0,\"name\":\"Far Pad | 151, 23\",\"posX\":151,\"posY\":23.5}]]", lines);
        // The position is that of pad 0, at x 151.
        Assert.Equal(151f, GameRun.Position(lines)[0]);
        // The far pad lists the home pad under its new name.
        Assert.Contains("ui: placeable.message 9830423 [\"updatetext\",[{\"id\":0,\"name\":\"Home | 58, 23\",\"posX\":58,\"posY\":23.5}]]", lines);
    }

    [Fact]
    public void PlacingRefusesACommandCenterNearAnotherAndPlacesATeleporter()
    {
        // The command center is placed at (80, 21), then the teleporter at (72, 23); 6 s right is
        // 48 units, to the home pad at x 58.
        var lines = Run("ui ItemSlot.Equip \"Inventory_Slot_6\"", "mouse 80 21", "click 0", "wait 0.05",
            "ui ItemSlot.Equip \"Inventory_Slot_7\"", "mouse 72 23", "click 0", "wait 0.05",
            "hold D", "wait 6", "release D", "mouse 58 23", "key E", "wait 0.05", Message(57, 23, "updatetext"), "wait 0.05");

        // The command center is refused near another one.
        Assert.Contains(lines, l => l.Contains("A command center is too close to this spot."));
        // The refused command center stays in its slot.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_6\" \"CommandCenter\" 1", lines.Last(l => l.Contains("Inventory_Slot_6")));
        // The placed teleporter left its slot.
        Assert.Equal("ui: ItemSlot.Update \"Inventory_Slot_7\" \"\" 0", lines.Last(l => l.Contains("Inventory_Slot_7")));
        // The home pad lists the new teleporter under its default name.
        Assert.Contains(lines, l => l.StartsWith("ui: placeable.message 3735575 [\"updatetext\",[{\"id\":0,\"name\":\"Teleporter | 73, 23\""));
    }

    /// <summary>Through the home pad to the far pad (x 151), which wakes the NPC spawner at x 120, then left to the tower hardpoint at x 124.</summary>
    static string[] AtTowers(params string[] more) => Then(Then(UseAt(58f), Message(57, 23, "teleport:0"), "wait 0.5",
        "hold A", "wait 3.25", "release A", "mouse 125 23", "key E", "wait 0.1"), more);

    /// <summary>
    /// Each tower type is bought and left to fire.
    /// </summary>
    [Theory]
    [InlineData("Projectile")]
    [InlineData("Beam")]
    [InlineData("AOE")]
    public void TowersBoughtWithChargeKillTheSpawnedCreature(string type)
    {
        // 7 s after the purchase.
        var lines = Run(AtTowers(Message(124, 22, "TowerSelect_" + type), "wait 7"));

        // One dummy is spawned, at x 120.
        Assert.Single(lines, "log: Spawned Target Dummy at 120, 22");
        // The hardpoint is empty before the purchase, at type None and level 0.
        Assert.Contains("ui: placeable.message 8126486 [\"towerSelect\",\"None\",0,0]", lines);
        // The tower costs 5 of the 40 charge.
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_4\" \"charge\" 35", lines);
        // The tower is built at level 0, with 15 after the level.
        Assert.Contains("ui: placeable.message 8126486 [\"towerRebuild\",\"" + type + "\",0,15]", lines);
        // The tower kills the dummy.
        Assert.Contains("log: Target Dummy died", lines);
    }

    [Fact]
    public void TowersUpgradeTwiceAndAreDestroyed()
    {
        // Slow is bought, three upgrades are sent, then Destroy.
        var lines = Run(AtTowers(Message(124, 22, "TowerSelect_Slow"), Message(124, 22, "TowerUpgrade"), Message(124, 22, "TowerUpgrade"),
            Message(124, 22, "TowerUpgrade"), Message(124, 22, "Destroy"), "wait 0.1"));

        // 40 on pickup, 35 after the purchase, then 15 per upgrade to 20 and 5; the third upgrade
        // changes nothing.
        Assert.Equal(new[] { "40", "35", "20", "5" }, lines.Where(l => l.StartsWith("ui: ItemSlot.Update \"Inventory_Slot_4\"")).Select(l => l.Split(' ').Last()));
        // Levels 0, 1 and 2, then None at 0 and 0 after Destroy.
        Assert.Equal(new[] { "[\"towerRebuild\",\"Slow\",0,15]", "[\"towerRebuild\",\"Slow\",1,15]", "[\"towerRebuild\",\"Slow\",2,15]", "[\"towerRebuild\",\"None\",0,0]" },
            lines.Where(l => l.StartsWith("ui: placeable.message 8126486 [\"towerRebuild\"")).Select(l => l.Split(' ').Last()));
        // No dummy dies in this test.
        Assert.DoesNotContain("log: Target Dummy died", lines);
    }

    [Fact]
    public void TowersKeepTheirTypeAndLevelInCustomDataAndTheSmallOnePaysInElement115()
    {
        // From the hardpoint, 0.5 s right to the tower at (128, 22).
        var saved = Run(AtTowers("hold D", "wait 0.5", "release D", "mouse 129 23", "key E", "wait 0.1"));
        // The small tower at (66, 22) is offered an AOE.
        var small = Run(Then(UseAt(67f), Message(66, 22, "TowerSelect_AOE"), "wait 0.1"));

        // 128 * 65536 + 22 = 8388630: that tower comes up as Slow at level 1, from its saved data.
        Assert.Contains("ui: placeable.message 8388630 [\"towerSelect\",\"Slow\",1,15]", saved);
        // The small hardpoint starts empty.
        Assert.Contains("ui: placeable.message 4325398 [\"towerSelect\",\"None\",0,0]", small);
        // The purchase is refused for lack of element115's item.
        Assert.Contains(small, l => l.Contains("Need More lightweapons"));
        // No tower is built there.
        Assert.DoesNotContain(small, l => l.StartsWith("ui: placeable.message 4325398 [\"towerRebuild\""));
    }

    [Fact]
    public void NPCSpawnerSpawnsItsCreatureOnlyWhenAPlayerComesNearAndNotOnceItsSchematicIsKnown()
    {
        // The player stays at x 10, far from the spawners.
        var away = Run("wait 1");
        // Through the home pad to the far pad, then 1 s there.
        var near = Run(Then(UseAt(58f), Message(57, 23, "teleport:0"), "wait 1"));

        // Nothing spawns while no player is near.
        Assert.DoesNotContain(away, l => l.StartsWith("log: Spawned"));
        // The spawner at x 116 names a schematic the colony knows: it takes itself away instead.
        Assert.Equal(new[] { "log: Spawned Target Dummy at 120, 22" }, near.Where(l => l.StartsWith("log: Spawned")));
    }
}
