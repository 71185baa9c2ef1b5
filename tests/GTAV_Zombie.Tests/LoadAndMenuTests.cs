/*
 * Checks that the scripts load cleanly and write their default ini, that the pre-game menu moves
 * and opens submenus as drawn, and that starting a game sets up the player, the world and the
 * first round. Each test gets its own GameFolder and reads state only through host command output:
 * screen lines for menus and HUD, and entity and world lines for game state. Selected and Distance
 * are small parsers over those lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GTAV_Zombie.Tests
{
    public class LoadAndMenuTests
    {
        [Fact]
        public void LoadWritesTheDefaultIniWithoutErrors()
        {
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
                Assert.True(File.Exists(folder.IniPath));
                Assert.Contains("OpenMenu=Z", File.ReadAllText(folder.IniPath));
                Assert.Contains("Creating configuration file...", folder.Log);
            }
        }

        [Fact]
        public void PreGameMenuOpensMovesShowsSettingsGoesBackAndCloses()
        {
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                game.Run("key Z");
                // A title line followed by three items, with the marker on Start Game when the
                // menu first opens.
                var main = game.Screen();
                Assert.Equal(4, main.Count);
                Assert.Matches(@"^Zombies \d+(\.\d+)*$", main[0]);
                Assert.Equal(new[] { "> Start Game", "Leaderboard", "Game Settings" }, main.Skip(1));

                // NumPad2 moves the marker down and NumPad8 moves it up.
                Assert.Equal("> Leaderboard", Selected(game, "NumPad2"));
                Assert.Equal("> Game Settings", Selected(game, "NumPad2"));
                Assert.Equal("> Leaderboard", Selected(game, "NumPad8"));
                // One step down from Leaderboard reaches Game Settings, which NumPad5 opens.
                game.Run("key NumPad2", "tick", "key NumPad5");
                Assert.Equal(new[] { "Game Settings", "> [x] Combat HUD", "[x] Game Music", "[x] Ragdoll Physics", "[ ] Gamepad",
                    "[x] Weather", "[x] Weapon Progression", "[x] World Peds Fight", "[x] Cash HUD" }, game.Screen());

                // Back returns to the main menu with Game Settings still marked.
                Assert.Equal("> Game Settings", Selected(game, "Back"));
                game.Run("key NumPad5", "tick", "key Z");     // Z closes the settings menu too
                Assert.Empty(game.Screen());
                // Reopening with Z keeps the item that was marked when the menu closed.
                Assert.Equal("> Game Settings", Selected(game, "Z"));
                game.Run("key Z");
                Assert.Empty(game.Screen());
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
            }
        }

        [Fact]
        public void StartGameArmsThePlayerAndStartsRoundOneWithZombies()
        {
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                game.StartGame();
                var player = game.Entities().Single(l => l.EndsWith(" player"));
                Assert.Contains(" health=100 ", player);
                // The pattern has no special characters, so the weapon list must appear exactly
                // and in this order.
                Assert.Matches(@" weapons=Grenade:5,Crowbar:250,Bat:250,Hatchet:250,Musket:2,Pistol:12 ", player);
                Assert.Contains(" proofs=fire,explosion ", player);
                Assert.Contains("[notify] Round I", game.Output);
                Assert.Contains("[notify] Press ~r~Z ~w~to open in- game menu.", game.Output);

                var screen = game.Screen();
                Assert.Equal(new[] { "Cash ~g~15000", "Round ~r~1" }, screen);
                var world = game.World();
                Assert.Contains(" weather=ThunderStorm ", world);
                Assert.EndsWith(" music=SM_W1_START_ALL", world);
                var zombies = game.InGroup("zmZombie");
                Assert.NotEmpty(zombies);
                // Every zombie must spawn within 100 units of the player.
                Assert.All(zombies, z => Assert.True(Distance(z, player) < 100, z));
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
            }
        }

        /// <summary>Presses a menu key and returns the marked item of the menu drawn next frame.</summary>
        static string Selected(Game game, string key)
        {
            // Screen ticks once, so the returned lines come from the frame after the key press;
            // Single fails unless exactly one item is marked.
            game.Run("key " + key);
            return game.Screen().Single(l => l.StartsWith("> "));
        }

        static double Distance(string a, string b)
        {
            // Euclidean distance over the three coordinates, e.g. (3, 4, 0) and (0, 0, 0) give 5.
            double[] p = Pos(a), q = Pos(b);
            return Math.Sqrt(p.Zip(q, (x, y) => (x - y) * (x - y)).Sum());
        }

        /// <summary>
        /// Captures the three numbers inside pos=(x, y, z) and parses them with the invariant
        /// culture so a decimal point reads the same under any locale; a line without pos leaves
        /// the groups empty, and parsing them throws.
        /// </summary>
        static double[] Pos(string entity) =>
            Regex.Match(entity, @"pos=\(([^,]+), ([^,]+), ([^)]+)\)").Groups.Cast<Group>().Skip(1)
                .Select(g => double.Parse(g.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }
}
