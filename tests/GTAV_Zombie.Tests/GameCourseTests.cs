using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ScriptBase.GameEntities;
using ScriptBase.GameManagement;
using ScriptBase.GameObjects;
using ScriptBase.Structs;
using Xunit;
using ZombieGame = ScriptBase.ZombieGame;
using SB = ScriptBase.ScriptBase;

namespace GTAV_Zombie.Tests;

/// <summary>A game from start to end (issue 5): rounds, cash, the ambient world, exit, game over, unload.</summary>
public class GameCourseTests
{
    /// <summary>
    /// Unwraps the out parameter so that round entries can be compared as values; Info(0) is the
    /// first round, which the screen shows as round 1.
    /// </summary>
    static RoundInfo Info(int round) { RoundController.GetRoundInfo(round, out var info); return info; }
    /// <summary>
    /// Takes the text between "pos=(" and the next ")" in an entity line and parses each
    /// comma-separated part as a double, giving the coordinates used for distance checks.
    /// </summary>
    static double[] Pos(string entity) => Regex.Match(entity, @"pos=\(([^)]*)\)").Groups[1].Value.Split(',').Select(double.Parse).ToArray();
    /// <summary>
    /// The trailing space after the handle keeps handle 1 from matching the line of handle 12.
    /// </summary>
    static bool Exists(Game game, string entity) => game.Entities().Any(l => l.StartsWith("[entity] " + Game.Handle(entity) + " "));

    /// <summary>
    /// The tests expect the first round's zombies and HUD to be present after this one frame.
    /// </summary>
    static Game Started(GameFolder folder)
    {
        var game = folder.Start();
        game.StartGame();
        game.Run("tick");
        return game;
    }

    /// <summary>Kills zombies one at a time until a money case lies in the world while the round goes on
    /// (a case dropped by a round's last kill goes when the next round starts). Rounds I-V hold 77 such
    /// kills, all without a case with probability 5e-7.</summary>
    static string KillUntilMoneyCase(Game game, out int kills)
    {
        kills = 0;
        // step caps the host calls at 400, including the ticks spent waiting while no zombie is
        // alive, and kills caps the kills at 140.
        for (int step = 0; step < 400 && kills < 140; step++)
        {
            var zombie = game.InGroup("zmZombie").FirstOrDefault();
            if (zombie == null) { game.Run("tick"); continue; }
            game.Run("kill " + Game.Handle(zombie), "tick");
            kills++;
            // A money case is recognised by its pickup model, and the whole line is returned as it
            // stands now, blip included.
            var moneyCase = game.Entities().FirstOrDefault(l => l.Contains(" pickup model=pickup_money_security_case "));
            if (moneyCase != null && game.InGroup("zmZombie").Any()) return moneyCase;
        }
        throw new Exception("no money case after " + kills + " kills");
    }

    [Fact]
    public void RoundEndsOnlyWhenKillsPassTheTargetThenTheNextRoundComesHarder()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        RoundInfo first = Info(0), second = Info(1);
        var player = Pos(game.Player());
        var zombies = game.InGroup("zmZombie");
        // The zombie count may be MaxSpawnedEnemies or one more than that.
        Assert.InRange(zombies.Count, first.MaxSpawnedEnemies, first.MaxSpawnedEnemies + 1);
        // Straight-line distance from each zombie to the player, from the zipped coordinate
        // arrays; every zombie must be within 60 units.
        Assert.All(zombies, z => Assert.InRange(Math.Sqrt(Pos(z).Zip(player, (a, b) => (a - b) * (a - b)).Sum()), 0, 60));
        // Zombie health is 200 plus the round's MaxEnemyStrength; for example, a strength of 5
        // would show " health=205 ".
        Assert.All(zombies, z => Assert.Contains($" health={200 + first.MaxEnemyStrength} ", z));
        Assert.Contains("Round ~r~1", game.Screen());

        // Target kills (some head shots) do not end round I; one more does.
        var handles = zombies.Select(Game.Handle).Take(first.KillsToProgress).ToList();
        // The first three handles die by a head shot and the rest die plainly, exactly
        // KillsToProgress kills in all.
        game.Run("kill " + string.Join(" ", handles.Take(3)) + " head", "kill " + string.Join(" ", handles.Skip(3)));
        // Meeting the target exactly must not bring the intermission within the next five frames.
        Assert.DoesNotContain("[notify] Intermission", game.Run("tick 5"));
        Assert.Contains("Round ~r~1", game.Screen());

        var lines = game.Run("kill group zmZombie", "tick 4");
        var countdown = Enumerable.Range(1, 10).Reverse().Select(n => "[subtitle] Round starting in: " + n);
        // Among the subtitle and notify lines of these two commands, there must be exactly the
        // intermission notice, then a countdown from 10 down to 1, then the Round II notice, in
        // this order.
        Assert.Equal(new[] { "[notify] Intermission" }.Concat(countdown).Concat(new[] { "[notify] Round II" }),
            lines.Where(l => l.StartsWith("[subtitle]") || l.StartsWith("[notify]")));
        zombies = game.InGroup("zmZombie");
        Assert.InRange(zombies.Count, second.MaxSpawnedEnemies, second.MaxSpawnedEnemies + 1);
        Assert.All(zombies, z => Assert.Contains($" health={200 + second.MaxEnemyStrength} ", z));
        Assert.Contains("Round ~r~2", game.Screen());
        Assert.Contains("[notify] - Player -\nKills: 11\nRounds Survived: 1", game.Run("die", "tick"));
    }

    [Fact]
    public void KillsEarnCashCiviliansCostCashAndAMoneyCasePaysOnceCollected()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        // Two ticks after one zombie kill, the HUD must show 15100, which is 15000 plus 100 for
        // the kill, along with a "+100" line.
        game.Run("kill " + Game.Handle(game.InGroup("zmZombie")[0]), "tick", "tick");
        var screen = game.Screen();
        Assert.Contains("Cash ~g~15100", screen);
        Assert.Contains("+100", screen);
        var civilian = game.Entities().First(l => l.Contains(" ped ") && l.Contains(" group=none "));
        // A ped in no group is one of the world's own peds, and killing it takes the 100 back,
        // leaving cash at 15000.
        game.Run("kill " + Game.Handle(civilian), "tick", "tick");
        Assert.Equal(15000, game.Cash());

        var moneyCase = KillUntilMoneyCase(game, out int kills);
        Assert.DoesNotContain(" blip=none ", moneyCase);
        game.Run("collect " + Game.Handle(moneyCase), "tick 4");
        int cash = game.Cash();
        // Every kill in KillUntilMoneyCase also earns 100, so the cash above 15000 + 100 × kills
        // is the case's amount; for example, 12 kills and cash of 18200 leave 2000.
        Assert.Contains(cash - (15000 + 100 * kills), new[] { 2000, 3000, 5000 });
        Assert.False(Exists(game, moneyCase));
        // The case must pay only once, so five more frames leave the cash unchanged.
        game.Run("tick 5");
        Assert.Equal(cash, game.Cash());
    }

    [Fact]
    public void JetsAndPoliceComeWithWorldPedsFightAndGoWhenTheGameEnds()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        bool jet = false, police = false;
        // Per 10 s of game time (304 frames) a jet comes with 4% and police with 1.1%: 1300
        // checks (~30 s) miss police with probability 6e-7; usually both come within 100.
        for (int check = 0; check < 1300 && !(jet && police); check++)
        {
            // Only zmAmbient peds seated in a vehicle count here, which means a pilot in a jet or
            // an armed cop in a car.
            var ambient = game.Run("tick 304", "list").Where(l => l.Contains(" group=zmAmbient ") && !l.Contains(" vehicle=0 ")).ToList();
            jet |= ambient.Any(l => l.Contains(" model=Pilot01SMM "));
            police |= ambient.Any(l => l.Contains(" model=Cop01SMY ") && !l.Contains(" weapons=none "));
        }
        Assert.True(jet && police, $"jet {jet}, police {police}");
        // X opens the exit menu with Yes selected, and NumPad5 confirms it; afterwards no ambient
        // ped, jet or police car may remain.
        Assert.Contains("[notify] Game Killed", game.Run("key X", "tick", "key NumPad5", "tick"));
        Assert.DoesNotContain(game.Entities(), l => l.Contains(" group=zmAmbient ") || l.Contains(" model=Lazer ") || l.Contains(" model=Police "));
    }

    [Fact]
    public void ExitMenuNoHidesItYesKillsTheGameAndANewGameStartsAtRoundOne()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        game.Run("key X");
        // The menu opens with Yes selected, and the HUD lines starting with Cash or Round are left
        // out of the comparison.
        Assert.Equal(new[] { "Exit Game", "Are you sure ?", "> Yes", "No" }, game.Screen().Where(l => !l.StartsWith("Cash") && !l.StartsWith("Round")));
        // NumPad2 moves the selection down to No, so confirming only closes the menu.
        game.Run("key NumPad2", "tick", "key NumPad5", "tick");
        Assert.DoesNotContain("Exit Game", game.Screen());

        var moneyCase = KillUntilMoneyCase(game, out _);
        game.Run("key X");
        // When reopened, the menu keeps No selected from the last choice.
        Assert.Contains("> No", game.Screen());
        Assert.True(Exists(game, moneyCase));
        // NumPad8 moves the selection back up to Yes, and confirming kills the game, which also
        // removes the money case and the zombies.
        var lines = game.Run("key NumPad8", "tick", "key NumPad5", "tick", "list");
        Assert.Contains("[notify] Game Killed", lines);
        Assert.Contains(" weather=Clear ", lines.First(l => l.StartsWith("[world]")));
        Assert.DoesNotContain(lines, l => l.Contains(" group=zmZombie "));
        Assert.False(Exists(game, moneyCase));
        Assert.DoesNotContain(game.Screen(), l => l.StartsWith("Cash") || l == "Exit Game");

        game.Run("key Z");
        Assert.Contains("> Start Game", game.Screen());
        Assert.Contains("[notify] Round I", game.Run("key NumPad5", "tick", "tick"));
        game.Run("tick");
        Assert.NotEmpty(game.InGroup("zmZombie"));
        Assert.Contains("Round ~r~1", game.Screen());
    }

    [Fact]
    public void DeathEndsTheGameWithItsSummaryAndANewGameStartsOnceThePlayerIsBack()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        var handles = game.InGroup("zmZombie").Select(Game.Handle).ToList();
        // Three zombie kills, two of them head shots, come before the player dies, and the summary
        // must count all three.
        game.Run($"kill {handles[0]} {handles[1]} head", $"kill {handles[2]}", "tick");
        var lines = game.Run("die", "tick", "list");
        Assert.Contains("[notify] Game Over", lines);
        Assert.Contains("[notify] - Player -\nKills: 3\nRounds Survived: 0", lines);
        Assert.DoesNotContain(lines, l => l.Contains(" group=zmZombie "));
        Assert.Contains(" weather=Clear ", lines.First(l => l.StartsWith("[world]")));

        // 152 frames are half of the 304 that make 10 s, which is about the 5000 ms after which
        // WorldModel.Update revives the player's ped.
        game.Run("tick 152");
        Assert.Contains(game.Entities(), l => l.EndsWith(" player") && l.Contains(" alive "));
        game.StartGame();
        lines = game.Run("tick");
        Assert.DoesNotContain("[notify] Game Over", lines);
        Assert.NotEmpty(game.InGroup("zmZombie"));
        Assert.Contains("Round ~r~1", game.Screen());
    }

    [Fact]
    public void UnloadKillsTheGameAndRemovesItsZombies()
    {
        using var folder = new GameFolder();
        var game = Started(folder);
        game.Run("kill " + Game.Handle(game.InGroup("zmZombie")[0]), "tick");
        // quit disposes every script and then lists every entity except the world line, so the
        // player must still be there and no zombie may be left.
        var entities = game.Run("quit");
        Assert.Contains(entities, l => l.EndsWith(" player"));
        Assert.DoesNotContain(entities, l => l.Contains(" group=zmZombie "));
        Assert.Contains(" weather=Clear ", game.World());
    }

    [Fact]
    public void RoundTableGivesRoundsZeroToThirtyOwnEntriesAndEveryOtherNumberTheDefault()
    {
        // Round 31 lies past the table, and its entry serves as the fallback that the other
        // out-of-range rounds are compared with.
        var fallback = Info(31);
        Assert.Equal(new RoundInfo { KillsToProgress = 20, MaxEnemyStrength = 5, MaxSpawnedEnemies = 10, RewardProbability1 = 110,
            RewardProbability2 = 50, LootProbability = 22 }, fallback);
        // The tested values -1, 32, 1000 and both int limits must all get the fallback entry.
        foreach (int other in new[] { -1, 32, 1000, int.MinValue, int.MaxValue })
            Assert.Equal(fallback, Info(other));
        for (int round = 0; round <= 30; round++)
        {
            var info = Info(round);
            Assert.NotEqual(fallback, info);
            Assert.False(info.RoundActive || info.SpecialRound);
            Assert.True(info.KillsToProgress > 0 && info.MaxSpawnedEnemies > 0 && info.MaxEnemyStrength > 0, "round " + round);
            // The thresholds are ordered within 1000: the 5000 tier's threshold is lowest, then
            // the 3000 tier's, then the 2000 tier's.
            Assert.True(info.RewardProbability3 <= info.RewardProbability2 && info.RewardProbability2 <= info.RewardProbability1
                && info.RewardProbability1 <= 1000, "reward tiers of round " + round);
            // Each kill target must exceed the target three rounds earlier; for example, round 3's
            // target must exceed round 0's 10.
            if (round >= 3) Assert.True(info.KillsToProgress > Info(round - 3).KillsToProgress, "kill target of round " + round);
        }
        Assert.Equal(10, Info(0).KillsToProgress);
        Assert.Equal(11, Info(0).LootProbability);
        Assert.Equal(150, Info(30).KillsToProgress);
    }

    /// <summary>One draw of 1..1000 checked from the 5000 tier down: thresholds above 1000 or at 0 put
    /// every draw in one tier; round I's own (0, 22, 110, loot 11) never give 5000 or loot.</summary>
    [Theory]
    [InlineData(1001, 1001, 1001, 1001, "5000")]
    [InlineData(0, 1001, 1001, 1001, "3000")]
    [InlineData(0, 0, 1001, 1001, "2000")]
    [InlineData(0, 0, 0, 1001, "loot")]
    [InlineData(0, 0, 0, 0, "none")]
    [InlineData(0, 22, 110, 11, "3000,2000,none")]
    public void CashTiersFollowTheRoundsThresholdsFromTheHighestDown(int p3, int p2, int p1, int loot, string allowed)
    {
        using var folder = new GameFolder(GameFolder.DefaultIni());
        // The game is built in this process, so the working directory is moved to the folder that
        // holds the default ini.
        Environment.CurrentDirectory = folder.Dir;
        var saved = SB.CurrentGame;
        var game = new ZombieGame(new List<Player> { new Player(GTA.Game.Player.Character) });
        // Overwriting the private mRoundInfo by reflection leaves only the thresholds given here
        // to decide the outcome.
        typeof(ZombieGame).GetField("mRoundInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game,
            new RoundInfo { RewardProbability3 = p3, RewardProbability2 = p2, RewardProbability1 = p1, LootProbability = loot });
        // The Zombie is made without running its constructor and only gets the player's ped, so no
        // zombie is spawned.
        var zombie = (Zombie)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Zombie));
        zombie.Ped = GTA.Game.Player.Character;
        // The shared SB.CurrentGame points at this game during the draws and is restored in
        // finally.
        SB.CurrentGame = game;
        try
        {
            var seen = new HashSet<string>();
            for (int i = 0; i < 200; i++)
            {
                // The outcome is read from whichever shared list grew during the call: a new money
                // drop gives its amount, and a new loot entry gives "loot".
                int drops = ObjectManager.SpawnedMoneyDrops.Count, loots = ObjectManager.SpawnedLoot.Count;
                bool reward = LootFactory.CheckForReward(zombie);
                string outcome = ObjectManager.SpawnedMoneyDrops.Count > drops ? ObjectManager.SpawnedMoneyDrops.Last().Amount.ToString()
                    : ObjectManager.SpawnedLoot.Count > loots ? "loot" : "none";
                // The returned flag must be true exactly when something dropped.
                Assert.Equal(outcome != "none", reward);
                seen.Add(outcome);
            }
            // Across the 200 draws, every outcome seen must be one of the allowed ones, though not
            // every allowed one has to appear.
            Assert.Subset(new HashSet<string>(allowed.Split(',')), seen);
        }
        finally
        {
            // The drop lists are shared and static, so they are emptied here to keep the drops
            // from this test out of later tests.
            SB.CurrentGame = saved;
            ObjectManager.SpawnedMoneyDrops.Clear();
            ObjectManager.SpawnedLoot.Clear();
        }
    }
}
