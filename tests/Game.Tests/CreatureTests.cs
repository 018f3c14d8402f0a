using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The creatures, each in its own small world (data/worlds/creatures-*.json: ground from row 20,
/// the player landing at x 20 unless said otherwise, 100 health and 25 shield), met by waiting.
/// </summary>
public class CreatureTests
{
    static List<string> Run(string world, params string[] input)
    {
        var start = new[] { "wait 0.05", "ui CSReady", "wait 0.05", "ui Initialize" };
        return GameRun.Lines("-world data/worlds/" + world + ".json", start.Concat(input).ToArray())
            .Where(l => !l.StartsWith("ui: UpdateIcons") && !l.StartsWith("ui: SetView")).ToList();
    }

    /// <summary>The lowest value the UI was shown for updateHealth, updateShield or updateEnergy.</summary>
    static int Lowest(List<string> lines, string stat)
    {
        return lines.Where(l => l.StartsWith("ui: " + stat + " ")).Select(l => int.Parse(l.Split(' ')[2])).DefaultIfEmpty(999).Min();
    }

    static void AssertHurt(List<string> lines)
    {
        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
        Assert.True(Lowest(lines, "updateShield") < 25 || Lowest(lines, "updateHealth") < 100, string.Join("\n", lines));
    }

    [Fact]
    public void LaserSharkPursuesStalksAndLasersThePlayer()
    {
        var lines = Run("creatures-lasershark", "wait 25");

        Assert.Contains("log: beginning pursuit", lines);
        Assert.Contains("log: dashRIP", lines);
        AssertHurt(lines);
    }

    [Fact]
    public void LeaperHopsOverAndChompsOnLanding()
    {
        // It starts at x 30; jumps of 8 to 13 units bring it within 5 units of the player.
        AssertHurt(Run("creatures-leaper", "wait 15"));
    }

    [Fact]
    public void MassiveJellyPutsTheBlackRuneOnThePlayerAndShoots()
    {
        var lines = Run("creatures-jelly", "wait 11");

        // The rune drains 4 energy a second; its second pulse 5 s later stacks it.
        Assert.Contains("ui: statuseffect.update \"Black Rune x1 6.0s\"", lines);
        Assert.Contains("ui: statuseffect.update \"Black Rune x2 6.0s\"", lines);
        Assert.True(Lowest(lines, "updateEnergy") <= 80);
        AssertHurt(lines);
    }

    [Fact]
    public void MasterBrainShowsItsBossBarAndFiresPsiShots()
    {
        var lines = Run("creatures-brain", "wait 10");

        Assert.Contains("ui: bossbar.update {\"name\":\"The Master Brain\",\"currentHealth\":100,\"maxHealth\":100}", lines);
        AssertHurt(lines);
    }

    [Fact]
    public void TheBlasterKillsTheMasterBrainInItsLairAndItsGatewayOpens()
    {
        // The door at the spawn leads into a one-room dungeon, the lair, whose door back (tagged
        // "gateway") the brain keeps unpowered. Aimed along the lair, the blaster meets the brain
        // as it comes left: ten 10-damage shots kill it.
        var lines = Run("creatures-brain", "wait 1", "mouse 15.5 19", "key E", "wait 0.05", "mouse 2.5 9", "key E", "wait 0.05",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Toolbar_Slot_0\"", "mouse 30 8.8", "hold F", "wait 6", "release F",
            "mouse 2.5 9", "key E", "wait 0.1", GameRun.Pos);

        int locked = lines.IndexOf("ui: banner.warning \"Locked\""), died = lines.IndexOf("log: The Master Brain died");
        Assert.True(locked >= 0 && died > locked);
        Assert.Equal("ui: bossbar.update {\"name\":null,\"currentHealth\":0,\"maxHealth\":0}", lines[died + 1]);
        Assert.Equal("ui: ReceiveChatLine \"Position: 15.5, 18.2\"", lines.Last(l => l.StartsWith("ui: ReceiveChatLine")));
    }

    [Fact]
    public void ClinchwormDownsThePlayerWhoThenRespawns()
    {
        var lines = Run("creatures-worm", "wait 20");

        Assert.Contains(lines, l => l.StartsWith("ui: bossbar.update {\"name\":\"Clinchworm\""));
        int downed = lines.IndexOf("log: Player was downed by Clinchworm");
        Assert.True(downed >= 0);
        Assert.Contains("ui: banner.warning \"Downed\"", lines);
        int back = lines.IndexOf("log: Player respawned at (40.0, 18.0)");
        Assert.True(back > downed);
        Assert.Contains("ui: updateHealth 100 100", lines.Skip(back));
    }

    [Fact]
    public void TheBlasterKillsTheClinchwormInItsDenWhichDropsLootAndOpensTheWormDoor()
    {
        // The door at x 36 leads into a one-room dungeon, the den: the player stands on its door back
        // (the WormDoor, shut by the worm) on a platform over the worm. Aimed down, the blaster meets
        // the tail (the one part that takes damage) as the body slides away: the second hit sets off
        // the death, its segments blow up one by one, and the room's loot falls on the player.
        var lines = Run("creatures-worm", "wait 1", "mouse 36.5 19", "key E", "wait 0.05", "mouse 47.5 85", "key E", "wait 0.05",
            "ui ItemSlot.Drop \"Inventory_Slot_0\" \"Toolbar_Slot_0\"", "mouse 47.5 110", "hold F", "wait 1", "release F", "wait 3",
            "mouse 47.5 85", "key E", "wait 0.1", GameRun.Pos);

        int locked = lines.IndexOf("ui: banner.warning \"Locked\""), gone = lines.IndexOf("log: Clinchworm is gone");
        Assert.True(locked >= 0 && gone > locked);
        Assert.Contains("ui: bossbar.update {\"name\":\"Clinchworm\",\"currentHealth\":10,\"maxHealth\":20}", lines);
        Assert.Contains("ui: ItemSlot.Update \"Inventory_Slot_1\" \"CRYSTAL_BLUE\" 2", lines.Skip(gone));
        Assert.Equal("ui: ReceiveChatLine \"Position: 36.5, 18.2\"", lines.Last(l => l.StartsWith("ui: ReceiveChatLine")));
    }

    [Fact]
    public void SnailCrawlsToThePlayerAndBites()
    {
        AssertHurt(Run("creatures-snail", "wait 8"));
    }

    [Fact]
    public void SnailFallsToATowerThePlayerBuysWithTheChargeLyingAtTheSpawn()
    {
        // The tower hardpoint stands at tiles (24, 18); a projectile tower costs 5 charge and hits 10 a second.
        var lines = Run("creatures-snail", "wait 1.5", "ui placeable.message 1572882 \"TowerSelect_Projectile\"", "wait 6");

        Assert.Contains("ui: placeable.message 1572882 [\"towerRebuild\",\"Projectile\",0,15]", lines);
        Assert.Contains("log: Snail died", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("error:"));
    }

    [Fact]
    public void KamakaziDroneRunsToThePlayerAndBlowsUp()
    {
        var lines = Run("creatures-drone", "wait 8");

        // 30 blast damage: the whole shield and 5 health.
        Assert.Single(lines, "log: Kamakazi Drone is gone");
        Assert.Contains("ui: updateHealth 95 100", lines);
        Assert.Equal(95, Lowest(lines, "updateHealth"));
    }

    [Fact]
    public void TorpedoPenguinSpotsThePlayerAheadAndShootsAcid()
    {
        AssertHurt(Run("creatures-penguin", "wait 20"));
    }

    [Fact]
    public void OmegaPlatformRisesAndGoesAfterTwoSecondsWhileTheOrbFliesAtThePlayer()
    {
        var lines = Run("creatures-omega", "wait 1.5");
        Assert.DoesNotContain("log: Omega Bunker Platform is gone", lines);

        lines = Run("creatures-omega", "wait 4");
        Assert.Contains("log: Omega Bunker Platform is gone", lines);
        Assert.Contains("log: Omega Orb is gone", lines);
        AssertHurt(lines);
    }

    [Fact]
    public void TerraformPylonStandsWhereItIsPut()
    {
        var lines = Run("creatures-pylon", "wait 3", "mouse 30.5 17", "wait 0.1", "key E", "wait 0.1");

        Assert.Contains("ui: banner.center \"Too far from Terraform Pylon.\" \"gui/icon_item_missing\"", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("log: Terraform Pylon"));
    }

    [Fact]
    public void CreaturesSpawnAroundThePlayerUpToTheWorldsLimits()
    {
        // data/worlds/creatures.json: every 5 s, up to 2 hunters and 1 docile creature.
        var lines = Run("creatures", "wait 31");

        int spawned = lines.Count(l => l.StartsWith("log: Spawned "));
        int gone = lines.Count(l => l.EndsWith(" is gone") || l.EndsWith(" died"));
        Assert.True(spawned >= 3, string.Join("\n", lines));
        Assert.True(spawned - gone <= 3, string.Join("\n", lines));
        Assert.Contains(lines, l => l.StartsWith("log: Spawned Torpedo Penguin"));
    }
}
