using System.IO;
using System.Linq;
using Xunit;

/// <summary>The world save (NAME.world) and the avatar save (Player.avatar) in the working folder.</summary>
public class SaveTests
{
    static readonly string[] Start = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize" };

    [Fact]
    public void ChestSwitchAndCodexAreKeptAcrossARestart()
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        // Ore into the left chest, the matrix processor's book, the delay switch pressed twice (delay choice 1).
        GameRun.LinesIn(dir, "-world data/worlds/placeables.json", Start.Concat(new[] { "wait 1.5", "hold D", "wait 0.5625", "release D",
            "mouse 14.5 23", "key E", "wait 0.1", "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Chest_Slot_2\"", "ui closeChest", "hold D", "wait 3", "release D",
            "mouse 39 23", "key E", "wait 2", "ui placeable.message 2490390 \"book\"", "wait 0.1", "hold D", "wait 1.19", "release D",
            "mouse 48.5 23.5", "key E", "wait 0.1", "key E", "wait 0.1" }).ToArray());
        var lines = GameRun.LinesIn(dir, "-world data/worlds/placeables.json", Start.Concat(new[] { "wait 1.5", "ui RequestAllPlayerData",
            "hold D", "wait 0.5625", "release D", "mouse 14.5 23", "key E", "wait 0.1" }).ToArray());

        Assert.Contains("log: Single player on Placeables.world, Player at (10.0, 20.0)", lines);
        Assert.Contains("ui: ItemSlot.Update \"Chest_Slot_2\" \"ORE_IRON\" 12", lines);
        Assert.Contains("ui: updateCodex [\"LORE_MATRIX\",\"LORE_MATRIX\"] [\"Matrix Manual\",\"Matrix Manual\"] [0,1] [\"Inputs\",\"Recipes\"] [\"Five inputs, one output.\",\"Ore and crystal make alloy.\"]", lines);
        // Saved again at the second quit from what the switch loaded.
        Assert.Contains("\"24835CC4\":1.0", File.ReadAllText(Path.Combine(dir, "Placeables.world")));
    }

    [Fact]
    public void AfterRespawnPlayingTheSaveBringsThePlayerBackWithItsItems()
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        // Dig the clay at (11, 20) with the pick, leave for the main menu, play the world's save.
        var lines = GameRun.LinesIn(dir, "-world data/worlds/tools.json", Start.Concat(new[] { "wait 1.2",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Toolbar_Slot_0\"", "mouse 11.5 20.5", "wait 0.1", "hold F", "wait 1", "release F", "wait 0.1",
            "ui Respawn", "ui GetWorldSaveList", "ui PlayWorldSave \"Tools\"", "wait 0.5", "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Trash\"", GameRun.Pos, "wait 0.1" }).ToArray());

        Assert.Contains("ui: GetWorldSaveList returns [\"Tools\"]", lines);
        Assert.Contains("log: Single player on Tools.world, Player at (10.0, 20.0)", lines);
        Assert.Contains("ui: ItemSlot.Update \"Trash\" \"TOOL_PICK\" 1", lines);
        Assert.Equal(new[] { 10f, 22.2f }, GameRun.Position(lines));
        Assert.Equal('0', LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "Tools.world")))["foreground"][20].ToString()[11]);
    }

    [Fact]
    public void SavedMapsKeepTheirNameSerialAndDataAcrossARestartInTheToolbarAndInAChest()
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        // Two maps on the first two toolbar slots; the second then put in the left chest.
        GameRun.LinesIn(dir, "-world data/worlds/placeables.json", Start.Concat(new[] { "wait 1.5", "ui SaveMap \"lake\" \"[]\"",
            "ui SaveMap \"cave\" \"{\\\"x\\\":1}\"", "ui ItemSlot.Drop \"Inventory_Slot_10\" \"Toolbar_Slot_0\"", "ui ItemSlot.Drop \"Inventory_Slot_11\" \"Toolbar_Slot_1\"",
            "hold D", "wait 0.5625", "release D", "mouse 14.5 23", "key E", "wait 0.1", "ui ItemSlot.Drop \"Inventory_Slot_11\" \"Chest_Slot_2\"", "ui closeChest", "wait 0.05" }).ToArray());
        // Each slot used; the second finds its map only once it is taken back from the chest.
        var lines = GameRun.LinesIn(dir, "-world data/worlds/placeables.json", Start.Concat(new[] { "wait 1.5", "click 0", "wait 0.05", "key Alpha2",
            "wait 0.05", "click 0", "hold D", "wait 0.5625", "release D", "mouse 14.5 23", "key E", "wait 0.1", "ui ItemSlot.Equip \"Chest_Slot_2\"",
            "ui closeChest", "wait 0.05", "click 0", "wait 0.05" }).ToArray());

        Assert.Equal(new[] { "ui: LoadMap \"lake\" \"[]\"", "ui: LoadMap \"cave\" \"{\\\"x\\\":1}\"" }, lines.Where(l => l.StartsWith("ui: LoadMap")));
    }
}
