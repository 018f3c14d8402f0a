/*
 * Runs the game on the npcs world and talks to two NPCs, Fineous and Dennis, by placing the mouse
 * on them and pressing E, then checks the conversation.show, chat and log lines that come out. Run
 * puts Handshake first and then each given group of steps in order; L packs loose steps into a
 * group so they can sit beside the preset ones. The expected dialogue lines are constants and are
 * compared as whole lines, often as ordered sequences, so a changed text or an extra conversation
 * fails the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class NPCTests
{
    /// <summary>
    /// The world argument that Run and both LinesIn calls pass ahead of the script.
    /// </summary>
    const string World = "-world data/worlds/npcs.json";
    /// <summary>
    /// CSReady and Initialize are sent with short waits between them, and the half second at the
    /// end comes before any input of the test.
    /// </summary>
    static readonly string[] Handshake = { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize", "wait 0.5" };
    /// <summary>
    /// The mouse point on Fineous; E talks to whoever is under it, and the 0.1 s wait leaves time
    /// for the conversation line.
    /// </summary>
    static readonly string[] TalkToFineous = { "mouse 7 23.5", "key E", "wait 0.1" };
    static readonly string[] TalkToDennis = { "mouse 12.5 23", "key E", "wait 0.1" };
    const string FineousStart = "ui: conversation.show \"Fineous\" \"Your contract has run out, pioneer.\" [\"Renew it\",\"Later\"]";
    const string FineousRenewed = "ui: conversation.show \"Fineous\" \"Welcome back, valued customer.\" [\"Cancel my contract\",\"Bye\"]";
    /// <summary>
    /// The option labels are kept exactly as the game emits them.
    /// </summary>
    const string DennisStart = "ui: conversation.show \"Dennis\" \"Name's Dennis. Fancy a ride?\" [\"19988AE8\",\"No thanks\"]";
    const string Renewal = "ui: ReceiveChatLine \"Fineous: My contract with you has run out. Come and see me!\"";

    static List<string> Run(params string[][] input)
    {
        // SelectMany flattens the groups, so their order in the call is the order of the inputs.
        return GameRun.Lines(World, Handshake.Concat(input.SelectMany(i => i)).ToArray());
    }

    static string[] L(params string[] lines) { return lines; }

    [Fact]
    public void TheNPCsStandAtTheirAnchors()
    {
        // The last group presses E at x 10, between the two NPCs; since only two shows are
        // expected, nothing answers there.
        var lines = Run(TalkToFineous, L("ui conversation.close"), TalkToDennis, L("ui conversation.close", "mouse 10 23.5", "key E", "wait 0.1"));

        // Equal on the filtered sequence checks the order and that no third conversation was
        // opened.
        Assert.Equal(new[] { FineousStart, DennisStart }, lines.Where(l => l.StartsWith("ui: conversation.show")));
        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
    }

    [Fact]
    public void WithoutHisStallFineousStandsAtTheMasterPod()
    {
        // No world is given, so the game's own world is used; the player walks left 0.2 s and
        // talks at x 5.
        var lines = GameRun.Game("hold A", "wait 0.2", "release A", "wait 0.1", "mouse 5 23.5", "key E", "wait 0.1");

        Assert.Contains(FineousStart, lines);
    }

    [Fact]
    public void FineousCallsForHisRenewalUntilItIsDone()
    {
        // 45 s pass without anyone talking to Fineous, so the renewal is still open.
        var lines = Run(L("wait 45"));

        Assert.Contains(Renewal, lines);
        // Neither the market chat nor the aside is heard while the renewal is pending.
        Assert.DoesNotContain(lines, l => l.Contains("Fresh ore") || l.Contains("go on talking"));
    }

    [Fact]
    public void AfterTheRenewalChatsAreSpokenWhenTheirCheckAllows()
    {
        // Kept talking, only the aside (check IsConverser()) is spoken; once the dialogue is closed, the market chat.
        var talking = Run(TalkToFineous, L("ui conversation.choose 0", "wait 50"));
        // The same as the run above, but the dialogue is closed before the long wait.
        var after = Run(TalkToFineous, L("ui conversation.choose 0", "wait 0.1", "ui conversation.close", "wait 50"));

        Assert.Contains("ui: ReceiveChatLine \"Dennis: Don't mind me, go on talking.\"", talking);
        // While the talk is still open, the market chat and the renewal call are not heard.
        Assert.DoesNotContain(talking, l => l.Contains("Fresh ore") || l == Renewal);
        // Exactly these two chat lines, in this order, and no renewal call once it is done.
        var chat = after.Where(l => l.StartsWith("ui: ReceiveChatLine")).ToList();
        Assert.Equal(new[] { "ui: ReceiveChatLine \"Fineous: Fresh ore, fine prices!\"", "ui: ReceiveChatLine \"Dennis: Rides! Who wants a ride?\"" }, chat);
    }

    [Fact]
    public void TheDialogueScriptSetsStateAndFlagsWhichAreSavedAndLoaded()
    {
        // One temporary directory serves both runs, so the second starts from what the first
        // saved.
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        // Choosing option 0 once renews the contract.
        var first = GameRun.LinesIn(dir, World, Handshake.Concat(TalkToFineous).Concat(L("ui conversation.choose 0", "wait 0.1")).ToArray());
        // Here option 0 of the renewed dialogue is the cancel, and the second E opens the dialogue
        // again.
        var second = GameRun.LinesIn(dir, World, Handshake.Concat(TalkToFineous).Concat(L("ui conversation.choose 0", "wait 0.1", "key E", "wait 0.1")).ToArray());

        Assert.Equal(new[] { FineousStart, FineousRenewed }, first.Where(l => l.StartsWith("ui: conversation.show")));
        Assert.Contains("log: npc: setting state to renewed", first);
        // The saved state starts the dialogue at "renewed", the saved flag offers the cancel; cancelling resets both.
        Assert.Equal(new[] { FineousRenewed, FineousStart }, second.Where(l => l.StartsWith("ui: conversation.show")));
    }

    [Fact]
    public void DennisHidesForTheRideAndComesBack()
    {
        // Dennis is chosen for the ride and the dialogue closed; the later talk brings no third
        // show.
        var hidden = Run(TalkToDennis, L("ui conversation.choose 0", "wait 0.1", "ui conversation.close"), TalkToDennis);
        // Choosing the single ride option ends the ride, and the next talk starts Dennis's
        // dialogue again.
        var back = Run(TalkToDennis, L("ui conversation.choose 0", "wait 0.1", "ui conversation.choose 0", "wait 0.1"), TalkToDennis);

        var ride = "ui: conversation.show \"Dennis\" \"Hold on tight!\" [\"BFBFB458\"]";
        Assert.Equal(new[] { DennisStart, ride }, hidden.Where(l => l.StartsWith("ui: conversation.show")));
        Assert.Equal(new[] { DennisStart, ride, DennisStart }, back.Where(l => l.StartsWith("ui: conversation.show")));
        // The ride option reaches the special as the same label string.
        Assert.Contains("log: Activating special with option BFBFB458 and player Player", back);
    }
}
