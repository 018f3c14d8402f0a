using System.Linq;
using Xunit;

/// <summary>A host and a client run of the program over 127.0.0.1 (GameRun.Hosted), on the network world.</summary>
public class NetworkTests
{
    const string World = "-world data/worlds/network.json";

    static string[] Join(params string[] more) => new[] {
        "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 0.5", "ui ConnectToServer \"127.0.0.1:{PORT}\"", "wait 2" }.Concat(more).ToArray();

    [Fact]
    public void AClientJoinsLeavesTheLoadingScreenOnceItsChunksCameAndTheHostKnowsWhereItStands()
    {
        var (host, client) = GameRun.Hosted(World, "", Join(GameRun.Pos, "wait 0.3"));

        // One join and one leave of session 1, and no other player lines on the host.
        Assert.Equal(new[] { "log: Player joined (session 1)", "log: Player left (session 1)" }, host.Where(l => l.StartsWith("log: Player")));
        // SkipWhile drops any loading lines from before the connect, so only the join's own screen
        // is checked.
        var joining = client.SkipWhile(l => !l.StartsWith("log: Connecting")).Where(l => l.StartsWith("ui: loading") || l.StartsWith("log: Joined")).ToList();
        // The loading screen opens, the join is logged, and only then does the screen close.
        Assert.Equal(new[] { "ui: loading.open", "log: Joined Network (session 1)", "ui: loading.close" }, joining);
        // /pos is answered by the host, of its copy of the client's player, which landed on the ground at y 44.
        float[] pos = GameRun.Position(client);
        // Precision 1 compares to one decimal place.
        Assert.Equal(10f, pos[0], 1);
        Assert.Equal(42.2f, pos[1], 1);
    }

    [Fact]
    public void TheHostOpensItsChestWithItsItemsForTheClient()
    {
        var (host, client) = GameRun.Hosted(World, "", Join("hold D", "wait 0.3", "release D", "mouse 15 43", "key E", "wait 0.3"));

        // Only lines after the join count, so the chest contents seen are the host's ones.
        var opened = client.SkipWhile(l => !l.StartsWith("log: Joined")).Where(l => l.Contains("Chest_Slot_0") || l.StartsWith("ui: openChest")).ToList();
        // The slot content arrives before openChest, in that order.
        Assert.Equal(new[] { "ui: ItemSlot.Update \"Chest_Slot_0\" \"ORE_IRON\" 45", "ui: openChest 917546 16" }, opened);
    }

    [Fact]
    public void AClientThatFindsNoHostIsDisconnected()
    {
        // A port with nothing listening on it.
        int port = GameRun.FreePort();

        // No host is started here; the client alone tries to connect.
        var lines = GameRun.Game("ui ConnectToServer \"127.0.0.1:" + port + "\"", "wait 0.5");

        Assert.Contains("log: Disconnected from the server: Failed to connect", lines);
    }
}
