/*
 * Checks that the Game Settings checkboxes, the ini keys behind them and the OpenMenu binding
 * agree. Toggling a box in the menu rewrites the ini at once and survives a restart, values set
 * false in the ini take effect in play, and unreadable or missing values fall back to defaults and
 * are logged. States turns the drawn settings menu into label and state pairs, and Ini turns the
 * ini file into key and value pairs, so each test compares the two views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GTAV_Zombie.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Boxes and IniKeys are parallel arrays: Boxes[i] is the label drawn for the setting
        /// stored under IniKeys[i], in menu order.
        /// </summary>
        static readonly string[] Boxes = { "Combat HUD", "Game Music", "Ragdoll Physics", "Gamepad", "Weather", "Weapon Progression", "World Peds Fight", "Cash HUD" };
        static readonly string[] IniKeys = { "CombatHUD", "EnableMusic", "EnableRagdoll", "UseGamepad", "Weather", "WeaponProgression", "WorldPedsFight", "CashHUD" };
        /// <summary>
        /// Z opens the main menu, two NumPad2 presses move to Game Settings, and NumPad5 enters it
        /// with the first checkbox marked.
        /// </summary>
        static readonly string[] OpenSettings = { "key Z", "tick", "key NumPad2", "tick", "key NumPad2", "tick", "key NumPad5" };

        [Fact]
        public void SettingsMenuFlipsEachCheckboxAndItsOwnIniKeyAtOnceAndAcrossRestarts()
        {
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                game.Run(OpenSettings);
                var first = States(game.Screen());
                Assert.Equal(Boxes, first.Keys);
                // Each pass toggles the marked box and then moves down one, so after pass i boxes
                // 0 to i are flipped and the rest are unchanged.
                for (int i = 0; i < Boxes.Length; i++)
                {
                    var ini = Ini(folder);
                    game.Run("key NumPad5");
                    var states = States(game.Screen());
                    Assert.Equal(first.Select((b, j) => j <= i ? !b.Value : b.Value), states.Values);
                    // Exactly one ini value may change per toggle, and it must be that box's own
                    // key holding the new state.
                    var changed = Ini(folder).Where(kv => ini[kv.Key] != kv.Value).ToList();
                    Assert.Equal(IniKeys[i], Assert.Single(changed).Key);
                    Assert.Equal(states[Boxes[i]] ? "true" : "false", changed[0].Value);
                    game.Run("key NumPad2", "tick");
                }

                // Reloaded at once: Cash HUD is off in the game started from this same menu.
                game.Run("key Back", "tick", "key NumPad8", "tick", "key NumPad8", "tick", "key NumPad5", "tick", "tick");
                Assert.Equal(new[] { "Round ~r~1" }, game.Screen());

                // A second session in the same folder reads the saved ini and shows every box
                // inverted.
                var again = folder.Start();
                again.Run(OpenSettings);
                Assert.Equal(first.Values.Select(b => !b), States(again.Screen()).Values);
                Assert.DoesNotContain(game.Output.Concat(again.Output), l => l.StartsWith("[error]"));
            }
        }

        [Fact]
        public void SettingsSwitchedOffInTheIniTakeEffectInAGame()
        {
            // Multiline mode lets ^ match at each line, switching these five keys from true to
            // false.
            var ini = Regex.Replace(GameFolder.DefaultIni(), @"^(CashHUD|EnableMusic|Weather|WorldPedsFight|CombatHUD)=true", "$1=false", RegexOptions.Multiline);
            using (var folder = new GameFolder(ini))
            {
                var game = folder.Start();
                game.StartGame();
                Assert.Equal(new[] { "Round ~r~1" }, game.Screen());
                var world = game.World();
                Assert.EndsWith(" music=none", world);
                Assert.DoesNotContain("weather=ThunderStorm", world);

                // Kills one zombie; no screen line starting with "+" may follow in the next five
                // frames.
                game.Run("kill " + Game.Handle(game.InGroup("zmZombie")[0]));
                for (int i = 0; i < 5; i++)
                    Assert.DoesNotContain(game.Screen(), l => l.StartsWith("+"));

                // Ambient police cars and jets are drawn every 10 s of game time; 30000 frames hold
                // about 100 draws, where with the setting on at least one comes with odds of ~99%.
                for (int i = 0; i < 30; i++)
                {
                    game.Run("tick 1000");
                    Assert.DoesNotContain(game.Entities(), l => l.Contains(" vehicle model=") || l.Contains("group=zmAmbient"));
                }
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
            }
        }

        [Theory]
        [InlineData("M", "M", "Z", 0)]
        [InlineData("Nope", "Z", "M", 1)]
        public void OpenMenuKeyComesFromTheIniAndFallsBackToZ(string value, string opens, string other, int failures)
        {
            using (var folder = new GameFolder(GameFolder.DefaultIni("OpenMenu", value)))
            {
                var game = folder.Start();
                game.Run("key " + other);
                Assert.Empty(game.Screen());
                game.Run("key " + opens);
                Assert.Contains("> Start Game", game.Screen());
                Assert.Equal(failures, Regex.Matches(folder.Log, "Failed to parse \"").Count);
                Assert.Equal(failures, Regex.Matches(folder.Log, "Failed to parse \"OpenMenu\" key from config.").Count);
            }
        }

        [Fact]
        public void GarbledOrMissingSettingsFallBackToDefaultsAndToggleToTrue()
        {
            // Mixes unreadable values, empty values and missing keys, and leaves out CashHUD
            // entirely.
            const string garbled = "[KeyBinds]\nOpenMenu=m\nStopGame=\nActivateItem=NumPad 5\nScrollDown=Down Arrow\nBack=Backspace\n" +
                "[General]\nEnableMusic=1\nEnableRagdoll=yes\nUseGamepad=on\nWeather=\nWorldPedsFight=tru\n[HUD]\nCombatHUD=0\nRoundCounter=no\n";
            using (var folder = new GameFolder(garbled))
            {
                var game = folder.Start();
                // Loading this ini logs fifteen parse failures.
                Assert.Equal(15, Regex.Matches(folder.Log, "Failed to parse \"").Count);
                game.Run(OpenSettings);     // the default keys Z, NumPad2 and NumPad5 work
                // Every box shows its default: all are on except Gamepad.
                Assert.Equal(Boxes.Select(b => b != "Gamepad"), States(game.Screen()).Values);

                // Toggling writes "true" over anything but "true": the garbled CombatHUD and the missing CashHUD.
                game.Run("key NumPad5", "tick", "key NumPad8", "tick", "key NumPad5", "tick");
                Assert.Equal("true", Ini(folder)["CombatHUD"]);
                Assert.Equal("true", Ini(folder)["CashHUD"]);

                // Back and NumPad8 lead to Start Game; the round counter falls back to on; X opens the exit prompt.
                game.Run("key Back", "tick", "key NumPad8", "tick", "key NumPad8", "tick", "key NumPad5", "tick", "tick");
                Assert.Equal(new[] { "Cash ~g~15000", "Round ~r~1" }, game.Screen());
                game.Run("key X");
                Assert.Contains("Exit Game", game.Screen());
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
            }
        }

        /// <summary>Checkbox states of the settings menu as drawn: "[x] name" or "[ ] name".</summary>
        static Dictionary<string, bool> States(List<string> screen) =>
            screen.Skip(1).Select(l => l.StartsWith("> ") ? l.Substring(2) : l)
                .ToDictionary(l => l.Substring(4), l => l.StartsWith("[x]"));

        /// <summary>
        /// Splits each line that has an "=" at its first "=", so values may contain "="; section
        /// headers are skipped, and a key repeated anywhere in the file makes ToDictionary throw.
        /// </summary>
        static Dictionary<string, string> Ini(GameFolder folder) =>
            File.ReadAllLines(folder.IniPath).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
    }
}
