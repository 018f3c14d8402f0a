using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Jobs that needed data, or a mend, to run from the start: the teleporter module, a second refined
/// item, the kit stations (placeables world), the other wisps (tools world), a complete event after a
/// restart, the renewal reminder and the laser shark once home.
/// </summary>
public class DataJobTests
{
    static readonly string[] Start = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 1.5" };

    static List<string> Run(string world, params string[] input)
    {
        return GameRun.Lines("-world data/worlds/" + world + ".json", Start.Concat(input).ToArray());
    }

    [Fact]
    public void TheCommandCenterWarpsToATeleporterModule()
    {
        var lines = Run("placeables", "hold D", "wait 5.4375", "release D", "mouse 53.5 23", "key E", "wait 0.1",
            "ui placeable.message 3407893 \"CLIENT_RENAME_COMMAND_CENTER|1\"", "wait 1", GameRun.Pos);

        Assert.Equal(191f, GameRun.Position(lines)[0]);
    }

    [Fact]
    public void TheMatterRecombinerRefusesTwoDifferentRefinedItems()
    {
        var lines = Run("placeables", "hold D", "wait 4.0625", "release D", "mouse 42.5 23", "key E", "wait 0.1",
            "ui ItemSlot.Drop \"Inventory_Slot_2\" \"Recombiner_Input_1\"", "ui ItemSlot.Drop \"Inventory_Slot_8\" \"Recombiner_Input_2\"",
            "ui placeable.message 2752534 \"forge\"", "wait 0.05");

        Assert.Contains("ui: ItemSlot.Update \"Recombiner_Input_2\" \"REFINED_COPPER\" 20", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("ui: ItemSlot.Update \"Recombiner_Output\""));
    }

    [Fact]
    public void AKitNeedingAStationIsChangedOnlyAtAPoweredOne()
    {
        // Away from a station, at the unpowered one (x 5), at the powered one (x 2).
        string kit = "ui ItemSlot.Drop \"Inventory_Slot_9\" \"Gear_Slot_Kit1\"";
        var lines = Run("placeables", kit, "hold A", "wait 0.5", "release A", "wait 0.2", kit, "hold A", "wait 0.375", "release A", "wait 0.2", kit, "wait 0.1");

        Assert.Equal(new[] { "ui: banner.warning \"This outfit requires a Kit Station to be changed\"",
            "ui: banner.warning \"The Kit Station needed for this outfit is not powered\"",
            "ui: ItemSlot.Update \"Gear_Slot_Kit1\" \"KIT_BLINK_STATION\" 1" },
            lines.Where(l => l.StartsWith("ui: banner.warning") || l.StartsWith("ui: ItemSlot.Update \"Gear_Slot_Kit1\"")));
    }

    [Fact]
    public void TheWispsFlameAndBeamActivationsRun()
    {
        // The three wisps lie at x 24 (inventory slots 14 to 16); each floats behind the player's head.
        var input = new List<string> { "hold D", "wait 1.75", "release D", "wait 0.5" };
        foreach (int slot in new[] { 14, 15, 16 })
            input.AddRange(new[] { "ui ItemSlot.Drop \"Inventory_Slot_" + slot + "\" \"Gear_Slot_Pet\"", "wait 1", "mouse 22.5 21.7", "key E", "wait 0.5" });
        var lines = Run("tools", input.ToArray());

        Assert.Contains("ui: ItemSlot.Update \"Gear_Slot_Pet\" \"PET_LIGHTSOURCE_BEAM\" 1", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
    }

    [Fact]
    public void ACompleteEventKeepsItsGoalAndItsFeederAnswersAfterARestart()
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        string[] atFeeder = { "hold D", "wait 2.25", "release D", "mouse 66.5 19", "key E", "wait 0.1" };
        GameRun.LinesIn(dir, "-world data/worlds/events.json", Start.Concat(atFeeder).Concat(new[] {
            "ui ItemSlot.Drop \"Inventory_Slot_1\" \"ItemFeeder_Input_1\"", "wait 0.05", "ui placeable.message 4325394 \"Transform\"", "wait 0.2" }).ToArray());
        var lines = GameRun.LinesIn(dir, "-world data/worlds/events.json", Start.Concat(atFeeder).ToArray());

        Assert.Contains(lines, l => l.StartsWith("ui: OnPEInfoChange {\"name\":\"Hungry Machine\",\"goal\":\" (1/1) Find the Item Feeder and Feed it.\"") && l.EndsWith("\"complete\":true}"));
        Assert.Contains("ui: placeable.message 4325394 [\"SetScreenName\",\"(3)Iron Ore Needed\"]", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
    }

    [Fact]
    public void FineousCallsForHisRenewalAgainAfterAMinute()
    {
        // The chat line between makes the second call print again.
        var lines = Run("npcs", "wait 45", GameRun.Pos, "wait 65");

        Assert.Equal(2, lines.Count(l => l == "ui: ReceiveChatLine \"Fineous: My contract with you has run out. Come and see me!\""));
    }

    [Fact]
    public void TheLaserSharkHuntsAgainOnceHome()
    {
        // It downs the player after about 90 s, goes home (a trip of random length) and finds the respawned player in its range.
        var lines = Run("creatures-lasershark", "wait 170");

        int home = lines.IndexOf("log: I'm feeling like it's time to go home");
        Assert.True(home >= 0);
        Assert.Contains("log: beginning pursuit", lines.Skip(home));
    }
}
