/*
 * Tests the stats leaderboard against a separate stats server process. StatServer starts the
 * service under mono on a free port, backed by a temporary tab-separated data file, and builds an
 * ini that points the game at it. Tests write rows into the file, start the game, then check the
 * screen or read the file back to see what the game stored. One server is shared by every
 * StatsTests test through IClassFixture, so each test rewrites the file first. Probe loads
 * NetworkStatManager into a separate AppDomain so its static state starts fresh.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Network;
using ScriptBase;
using Xunit;

namespace GTAV_Zombie.Tests
{
    /// <summary>The stats-server stand-in on a free port in 8450-8499, with a temp data file.</summary>
    public sealed class StatServer : IDisposable
    {
        /// <summary>
        /// Tab-separated columns, one user per line. Row fills totalKills and totalHeadshots with
        /// 0.
        /// </summary>
        const string Header = "# uid\tbestRound\tbestKills\tbestHeadshots\ttotalKills\ttotalHeadshots\tusername\n";
        readonly Process process;
        public int Port { get; }
        /// <summary>
        /// A GUID in the name keeps each instance's file separate.
        /// </summary>
        public string DataFile { get; } = Path.Combine(Path.GetTempPath(), "zmstats-" + Guid.NewGuid().ToString("N") + ".dat");
        /// <summary>
        /// Appends a Network section to the default ini that points the game at this server's port.
        /// </summary>
        public string Ini => GameFolder.DefaultIni() + $"[Network]\nStatService=https://localhost:{Port}/zmstatsvc/zmstatservice.svc\n";

        public StatServer()
        {
            File.WriteAllText(DataFile, Header);
            int start = new Random().Next(50);
            // A random offset spreads the search. With start = 47, ports 8497, 8498, 8499, 8450
            // and so on are tried in turn. First throws if none of the 50 is free.
            Port = Enumerable.Range(0, 50).Select(i => 8450 + (start + i) % 50).First(Free);
            // Runs setup-cert.sh for the chosen port; the constructor stops unless it exits with
            // code 0 within 60 s.
            var cert = Process.Start("bash", $"\"{GameFolder.Root}/stubs/ZMStatService/setup-cert.sh\" {Port}");
            Assert.True(cert.WaitForExit(60000) && cert.ExitCode == 0, "setup-cert.sh failed");
            // Standard input is redirected so that Dispose can close it. Standard output is read
            // to detect startup.
            process = Process.Start(new ProcessStartInfo("mono", $"\"{GameFolder.Root}/stubs/ZMStatService/bin/Debug/net48/ZMStatService.exe\" {Port} \"{DataFile}\"")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Reads output lines until one contains "listening"; returns false if the output ends
            // first.
            var listening = Task.Run(() => { string l; while ((l = process.StandardOutput.ReadLine()) != null) if (l.Contains("listening")) return true; return false; });
            // After 30 s without the listening line the process is stopped and the data file
            // deleted before throwing.
            if (!listening.Wait(30000) || !listening.Result) { Dispose(); throw new Exception("stats server did not start"); }
        }

        static bool Free(int port)
        {
            // A port counts as free if a loopback listener can bind it; a SocketException means it
            // is taken.
            try { var l = new TcpListener(IPAddress.Loopback, port); l.Start(); l.Stop(); return true; }
            catch (SocketException) { return false; }
        }

        public static string Row(int uid, int round, int kills, int headshots, string name) => $"{uid}\t{round}\t{kills}\t{headshots}\t0\t0\t{name}";
        public void Write(params string[] rows) => File.WriteAllText(DataFile, Header + string.Concat(rows.Select(r => r + "\n")));

        /// <summary>The data file's text (the server replaces it on each write, so it may briefly be missing).</summary>
        public string Read()
        {
            // Retries after each IOException with a 20 ms sleep, about 2 s in all. When i reaches
            // 100 the filter no longer matches and the exception propagates.
            for (int i = 0; ; i++)
                try { return File.ReadAllText(DataFile); }
                catch (IOException) when (i < 100) { Thread.Sleep(20); }
        }

        /// <summary>Polls the data file for a row, up to 15 s (stats are stored asynchronously).</summary>
        public bool WaitForRow(string row)
        {
            var end = DateTime.Now.AddSeconds(15);
            // Matching with the trailing newline keeps a row from matching a longer row that
            // merely starts with it.
            while (!Read().Contains(row + "\n")) { if (DateTime.Now > end) return false; Thread.Sleep(50); }
            return true;
        }

        public void Dispose()
        {
            // Closes the server's input and waits up to 5 s, then kills it. An
            // InvalidOperationException is swallowed so the data file is still deleted.
            try { process.StandardInput.Close(); if (!process.WaitForExit(5000)) process.Kill(); } catch (InvalidOperationException) { }
            File.Delete(DataFile);
        }
    }

    public class StatsTests : IClassFixture<StatServer>
    {
        readonly StatServer server;
        /// <summary>
        /// The game's own user id, which identifies its row in the data file.
        /// </summary>
        static readonly int Uid = Scripts.GetUserID();
        /// <summary>
        /// Bob holds the highest best round (7), so he is the global best in every test that writes
        /// him.
        /// </summary>
        static readonly string Bob = StatServer.Row(2, 7, 30, 3, "Bob");

        public StatsTests(StatServer server) { this.server = server; }

        static string Text(Game game) => string.Join("\n", game.Output);

        /// <summary>
        /// Z opens the main menu, NumPad2 moves to its second item and NumPad5 opens it.
        /// </summary>
        static void OpenLeaderboard(Game game) => game.Run("key Z", "tick", "key NumPad2", "tick", "key NumPad5", "tick");

        [Fact]
        public void LoadCreatesANewPlayerAndReadsTheBestRoundOfAKnownOne()
        {
            server.Write(Bob);
            using (var folder = new GameFolder(server.Ini))
            {
                folder.Start();
                // Loading adds the unknown user as a zero row named "Player".
                Assert.Contains(StatServer.Row(Uid, 0, 0, 0, "Player") + "\n", server.Read());
            }

            // A known player is not created again; his best round is read and, being above the
            // current round, keeps kills in round I from being stored.
            var known = StatServer.Row(Uid, 5, 40, 10, "Player");
            server.Write(Bob, known);
            using (var folder = new GameFolder(server.Ini))
            {
                var game = folder.Start();
                game.StartGame();
                game.Run("tick");
                Assert.Contains("~y~Personal Best: ~w~Round 5\n~y~Best Round (Global):\n~w~Bob: Round 7", Text(game));
                // Three headshot kills and two ticks. The sleep then gives an asynchronous store
                // time to happen, and the row must still read 5/40/10.
                game.Run(game.InGroup("zmZombie").Take(3).Select(z => "kill " + Game.Handle(z) + " head").Concat(new[] { "tick", "tick" }).ToArray());
                Thread.Sleep(1500);
                Assert.Contains(known + "\n", server.Read());
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
            }
        }

        [Fact]
        public void LeaderboardListsUsersByBestRoundThenKillsAndBackReturnsToTheMenu()
        {
            server.Write(StatServer.Row(1, 5, 40, 10, "Alice"), Bob, StatServer.Row(3, 5, 60, 2, "Carol"), StatServer.Row(4, 0, 99, 9, "Dave"));
            using (var folder = new GameFolder(server.Ini))
            {
                var game = folder.Start();
                OpenLeaderboard(game);
                // Sorted by best round, then kills, both descending: Bob 7, Carol 5/60, Alice
                // 5/40, Dave 0/99, then Player 0/0, the row created at load. Only the top row is
                // blue.
                Assert.Equal(new[] {
                    "Leaderboard", "Player | Rounds Survived | Kills | Headshots",
                    "~b~Bob | 7 | 30 | 3", "~w~Carol | 5 | 60 | 2", "~w~Alice | 5 | 40 | 10",
                    "~w~Dave | 0 | 99 | 9", "~w~Player | 0 | 0 | 0" }, game.Screen());
                game.Run("key Back", "tick");
                Assert.Contains("> Leaderboard", game.Screen());
            }
        }

        [Fact]
        public void GameShowsTheBestsAndStoresTheNewBestRoundKillsAndHeadshots()
        {
            // Best round II: round I's kills are not stored (see the test above), only round II's,
            // as three writes of three stats that cannot overtake one another.
            server.Write(Bob, StatServer.Row(Uid, 2, 3, 1, "Player"));
            using (var folder = new GameFolder(server.Ini))
            {
                var game = folder.Start();
                game.StartGame();
                game.Run("tick");
                Assert.Contains("~y~Personal Best: ~w~Round 2\n~y~Best Round (Global):\n~w~Bob: Round 7", Text(game));
                // Round I takes one kill more than the zombies it starts with; the last comes alone.
                int firstRound = game.InGroup("zmZombie").Count + 1;
                game.Run("kill group zmZombie head", "tick 2", "kill group zmZombie head", "tick 4");
                Assert.Contains("[notify] Round II", game.Output);
                var zombie = game.InGroup("zmZombie").First();
                // A body kill adds a kill but no headshot, so the stored row has firstRound + 1
                // kills and firstRound headshots.
                game.Run("kill " + Game.Handle(zombie), "tick", "tick");
                var best = StatServer.Row(Uid, 2, firstRound + 1, firstRound, "Player");
                Assert.True(server.WaitForRow(best), server.Read());
                game.Run("die", "tick", "tick");
                Assert.Contains("[notify] Game Over", game.Output);
                OpenLeaderboard(game);
                // Skips the title and the column header.
                Assert.Equal(new[] { "~b~Bob | 7 | 30 | 3", $"~w~Player | 2 | {firstRound + 1} | {firstRound}" }, game.Screen().Skip(2));
            }
        }

        [Fact]
        public void WithoutTheServerLeaderboardReportsAnErrorAndAGamePlays()
        {
            // No Network section in the ini, so no stats server is configured.
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                OpenLeaderboard(game);
                Assert.Contains("[notify] ~r~Error- ~w~Stat service unavailable.", game.Output);
                Assert.Contains("> Leaderboard", game.Screen());
                // NumPad8 moves from Leaderboard up to the item that starts a game, and the ticks
                // let zombies spawn.
                game.Run("key NumPad8", "tick", "key NumPad5", "tick", "tick 2");
                Assert.NotEmpty(game.InGroup("zmZombie"));
                game.Run("kill group zmZombie", "tick 2", "kill group zmZombie", "tick 3");
                Assert.Contains("[notify] Round II", game.Output);
                Assert.DoesNotContain(game.Output, l => l.Contains("Personal Best") || l.StartsWith("[error]"));
            }
        }

        [Fact]
        public void AServerLostAfterLoadingLeavesTheLeaderboardEmptyAndAGamePlays()
        {
            var lost = new StatServer();
            using (var folder = new GameFolder(lost.Ini))
            {
                var game = folder.Start();
                // Stopping the server after load means the leaderboard request fails at runtime.
                lost.Dispose();
                OpenLeaderboard(game);
                game.Run("key Back", "tick", "key NumPad8", "tick", "key NumPad5", "tick", "tick 2");
                Assert.NotEmpty(game.InGroup("zmZombie"));
                // After Back and starting a game, only the HUD lines remain on screen.
                Assert.Equal(new[] { "Cash ~g~15000", "Round ~r~1" }, game.Screen());
                Assert.DoesNotContain(game.Output, l => l.Contains("Personal Best") || l.StartsWith("[error]"));
            }
        }

        /// <summary>Runs NetworkStatManager in an AppDomain of its own, so that it starts uninitialized.</summary>
        public sealed class Probe : MarshalByRefObject
        {
            public string Run(string gameDir)
            {
                // Records the state before initialization: not initialized, an empty list and no
                // top user.
                var before = $"{NetworkStatManager.Initialized} {NetworkStatManager.GetUserStatList().Length} {NetworkStatManager.GetTopUser() == null}";
                Environment.CurrentDirectory = gameDir;
                // The game directory becomes current so initialization reads that folder's ini.
                NetworkStatManager.InitStatService(Scripts.GetUserID());
                return before + " | " + NetworkStatManager.Initialized + " " + string.Join(",", NetworkStatManager.GetUserStatList().Select(u => u.Username))
                    + " " + NetworkStatManager.GetTopUser().Username;
            }
        }

        [Fact]
        public void UserStatListIsEmptyUntilInitializedThenOrderedByBestRoundThenKills()
        {
            server.Write(StatServer.Row(2, 3, 9, 0, "B"), StatServer.Row(1, 3, 5, 0, "A"), StatServer.Row(3, 2, 50, 0, "C"), StatServer.Row(4, 4, 0, 0, "D"));
            // Not shadow-copied, so that the program's DLL finds libkernel32.so beside it.
            var dll = new Uri(typeof(Probe).Assembly.CodeBase).LocalPath;
            // The new domain's base is the test assembly's folder, so both assemblies load from
            // there.
            var domain = AppDomain.CreateDomain("stats", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(dll) });
            try
            {
                using (var folder = new GameFolder(server.Ini))
                {
                    // Creates the Probe inside the new domain, so Run uses that domain's static
                    // state. The domain is unloaded in the finally block.
                    var probe = (Probe)domain.CreateInstanceFromAndUnwrap(dll, typeof(Probe).FullName);
                    // D (round 4), then B and A (round 3, kills 9 before 5), C (round 2), then
                    // Player, the row created by this initialization. D is the top user.
                    Assert.Equal("False 0 True | True D,B,A,C,Player D", probe.Run(folder.Dir));
                }
            }
            finally { AppDomain.Unload(domain); }
        }
    }
}
