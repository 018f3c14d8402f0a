using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// What a client's player does in a network game reaches the host and back (GameRun.Hosted over
/// 127.0.0.1): tools, placing, chests, dialogue, damage, quests; and a connection that fails or is
/// cancelled gives the player back its world.
/// </summary>
public class NetworkPathTests : IClassFixture<NetworkPathTests.QuestRun>
{
    /// <summary>
    /// One run for the quest and the damage: the client (started on the quests world, it brings the
    /// charge for the tower at x 22) takes Clear the Area and buys a Projectile tower; the host's
    /// snails bite its player until the tower kills them.
    /// </summary>
    public class QuestRun
    {
        public readonly List<string> Host, Client;

        public QuestRun()
        {
            (Host, Client) = GameRun.Hosted(W("quests"), W("quests"), Join("1", "ui OnBillboardTake \"quest_clear_area\" 46285",
                "ui placeable.message 1441810 \"TowerSelect_Projectile\"", "wait 15"));
        }
    }

    readonly QuestRun quest;

    public NetworkPathTests(QuestRun quest)
    {
        this.quest = quest;
    }

    /// <summary>The client lands on its world for that many seconds, then joins the host.</summary>
    static string[] Join(string landing, params string[] more) => new[] {
        "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait " + landing, "ui ConnectToServer \"127.0.0.1:{PORT}\"", "wait 2" }.Concat(more).ToArray();

    static string W(string world) => "-world data/worlds/" + world + ".json";

    static string Last(List<string> lines, string part) => lines.Last(l => l.Contains(part));

    [Fact]
    public void TheHostDigsWithTheClientsPickAtItsAimAndTheLootReachesTheClient()
    {
        // The pick turned to the background (R) digs the background clay at (8, 21), nothing else.
        var (host, client) = GameRun.Hosted(W("tools"), W("tools"), Join("1.2", ToolTests.Hold(0), "wait 0.2", "key R", "mouse 8.5 21.5", "wait 0.2",
            "hold F", "wait 1.2", "release F", "wait 1.2", "hold A", "wait 0.3", "release A", "wait 0.3"));

        Assert.Single(host, "steam: progress cTearingOpinion");
        Assert.Contains(client, l => l.StartsWith("ui: ItemSlot.Update") && l.EndsWith("\"BLOCK_CLAY\" 1"));
    }

    [Fact]
    public void TheHostPlacesAndTakesBackAClientsTeleporter()
    {
        // Placed, taken back (V: the host removes it for every player and gives the item back), placed again.
        var (host, client) = GameRun.Hosted(W("network"), W("placeables"), Join("1.5", "ui ItemSlot.Equip \"Inventory_Slot_7\"", "mouse 6 43",
            "click 0", "wait 0.3", "key V", "wait 0.3", "click 0", "wait 0.3"));

        Assert.Equal(2, host.Count(l => l == "log: NameTag Changed Locally: Teleporter | 7, 43"));
        // Given back, then placed again by the client, whose own copy the host removed.
        string had = "ui: ItemSlot.Update \"Inventory_Slot_7\" \"Teleporter\" 1", none = "ui: ItemSlot.Update \"Inventory_Slot_7\" \"\" 0";
        Assert.Equal(new[] { had, none, had, none }, client.Where(l => l == had || l == none));
    }

    [Fact]
    public void TheHostMakesTheClientsMovesInAChest()
    {
        // Ore taken from the left chest's slot 0 and put in its slot 3, and a saved map put in its slot 2; the right chest opened
        // between. Reopened, the map taken back from the host's chest and used from the toolbar.
        var (host, client) = GameRun.Hosted(W("placeables"), "", Join("0.5", "ui SaveMap \"cave\" \"{\\\"x\\\":1}\"", "hold D", "wait 0.8", "release D",
            "mouse 15 23", "key E", "wait 0.3", "ui ItemSlot.Drop \"Chest_Slot_0\" \"Inventory_Slot_20\"", "ui ItemSlot.Drop \"Inventory_Slot_20\" \"Chest_Slot_3\"",
            "ui ItemSlot.Drop \"Inventory_Slot_10\" \"Chest_Slot_2\"", "ui closeChest", "wait 0.1", "mouse 22 23", "key E", "wait 0.3", "ui closeChest", "wait 0.1",
            "mouse 15 23", "key E", "wait 0.3", "ui ItemSlot.Equip \"Chest_Slot_2\"", "ui ItemSlot.Drop \"Inventory_Slot_10\" \"Toolbar_Slot_0\"", "click 0", "wait 0.1"));

        var reopened = client.Skip(client.IndexOf("ui: openChest 1376278 16") + 1).ToList();
        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_0\" \"\" 0", Last(reopened, "\"Chest_Slot_0\""));
        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_3\" \"ORE_IRON\" 45", Last(reopened, "\"Chest_Slot_3\""));
        Assert.Equal(new[] { "ui: LoadMap \"cave\" \"{\\\"x\\\":1}\"" }, client.Where(l => l.StartsWith("ui: LoadMap")));
    }

    [Fact]
    public void TheHostsChestFollowsTheClientsTakeAllAndQuickEquips()
    {
        // The crystals of the left chest's slot 1 quick-equipped, then the rest (45 ore) taken all: the 7 ore beyond a stack of 50
        // land in inventory slot 10. Closed and opened again, those 7 quick-equipped back; closed and opened again.
        var (host, client) = GameRun.Hosted(W("placeables"), "", Join("0.5", "hold D", "wait 0.8", "release D", "mouse 15 23", "key E", "wait 0.3",
            "ui ItemSlot.Equip \"Chest_Slot_1\"", "ui chestTakeAll", "ui closeChest", "wait 0.1", "key E", "wait 0.3",
            "ui ItemSlot.Equip \"Inventory_Slot_10\"", "ui closeChest", "wait 0.1", "key E", "wait 0.3"));

        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_0\" \"ORE_IRON\" 7", Last(client, "\"Chest_Slot_0\""));
        Assert.Equal("ui: ItemSlot.Update \"Chest_Slot_1\" \"\" 0", Last(client, "\"Chest_Slot_1\""));
    }

    [Fact]
    public void TheHostRunsTheClientsDialogueChoicesAndDennisHidesFromTheClient()
    {
        var (host, client) = GameRun.Hosted(W("network"), "", Join("0.5", "hold D", "wait 1.7", "release D", "mouse 25 43", "key E", "wait 0.2",
            "ui conversation.choose 0", "wait 0.2", "ui conversation.close", "hold D", "wait 0.7", "release D", "mouse 30.5 43", "key E", "wait 0.2",
            "ui conversation.choose 0", "wait 0.3", "ui conversation.close", "key E", "wait 0.2"));

        Assert.Contains("log: npc: setting state to renewed", host);
        Assert.Single(client, "ui: conversation.show \"Dennis\" \"Name's Dennis. Fancy a ride?\" [\"19988AE8\",\"No thanks\"]");
    }

    [Fact]
    public void AQuestTakenOnAClientRunsOnTheHostWhichShowsItsProgressAndEndOnTheClient()
    {
        Assert.Equal(2, quest.Host.Count(l => l == "log: Snail died"));
        Assert.Contains(quest.Client, l => l.StartsWith("ui: OnTaskUpdate {\"guid\":\"quest_clear_area\"") && l.Contains("{\"text\":\"Targets Remaining: 2 <i>Snail</i>\",\"complete\":false}"));
        Assert.Contains("\"state\":\"Complete\"", Last(quest.Client, "ui: OnTaskCompleted {\"guid\":\"quest_clear_area\""));
    }

    [Fact]
    public void TheClientsPlayerGetsItsShieldAndHealthFromTheHostThatHurtsIt()
    {
        Assert.Contains(quest.Client, l => l.StartsWith("ui: updateShield ") && l != "ui: updateShield 25 25");
        Assert.Contains(quest.Client, l => l.StartsWith("ui: updateHealth ") && l != "ui: updateHealth 100 100");
    }

    [Fact]
    public void AFailedOrCancelledConnectionGivesThePlayerBackItsWorld()
    {
        // A listener that never answers: the client waits until it cancels; then nothing listens there.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        string connect = "ui ConnectToServer \"127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "\"";
        var cancelled = GameRun.Game(connect, "wait 0.5", "ui Cancel", "wait 0.1", "hold D", "wait 0.2", "release D", GameRun.Pos);
        listener.Stop();
        var failed = GameRun.Game(connect, "wait 0.5", "hold D", "wait 0.2", "release D", GameRun.Pos);

        foreach (var lines in new[] { cancelled, failed })
        {
            Assert.Equal("ui: loading.close", Last(lines, "ui: loading."));
            Assert.True(GameRun.Position(lines)[0] > 10.5f, string.Join("\n", lines));
        }
        Assert.Contains("log: Disconnected from the server: Failed to connect", failed);
    }
}
