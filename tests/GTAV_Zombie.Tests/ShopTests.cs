/*
 * Tests the in-game shop by driving a text host. Each test starts a game in a temporary folder,
 * sends key and tick commands, and checks screen lines, subtitles, cash and the player and entity
 * lines. Menu cuts one menu's lines out of the screen. Buy walks from the highlighted row to an
 * item index and confirms it. Earn kills zombies and collects cash until there is enough. The last
 * test skips the host and calls PurchaseMenu directly, swapping the host writer and the current
 * game and restoring both in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;
using Xunit;

namespace GTAV_Zombie.Tests
{
    /// <summary>Issue 6: the in-game shop (key Z during a game).</summary>
    public class ShopTests
    {
        /// <summary>
        /// Row indexes in the Zombies menu, counted after the title: Weapons is 0, Health 1 and so
        /// on down to Upgrade Vehicle at 5, matching the order asserted in the first test.
        /// </summary>
        internal const int Health = 1, Ammo = 2, Airdrop = 3, Missile = 4, Armour = 5;

        /// <summary>
        /// The spaces around the match keep it to the exact model field, not any longer model name
        /// that begins the same way.
        /// </summary>
        static List<string> Jets(Game g) => g.Entities().Where(l => l.Contains(" vehicle model=lazer ")).ToList();
        static List<string> Spikes(Game g) => g.Entities().Where(l => l.Contains(" model=prop_tyre_spike_01 ")).ToList();
        internal static Vector3 Pos(string entity)
        {
            // Takes the text after "pos=(" up to the first ')', splits it on commas and parses
            // three floats; for example "pos=(1.5,2,3)" gives (1.5, 2, 3).
            var p = entity.Substring(entity.IndexOf("pos=(") + 5).Split(')')[0].Split(',').Select(float.Parse).ToArray();
            return new Vector3(p[0], p[1], p[2]);
        }
        /// <summary>The lines of the menu titled <paramref name="title"/> on screen, title first.</summary>
        static List<string> Menu(Game g, string title) =>
            g.Screen().SkipWhile(l => l != title).TakeWhile(l => !l.StartsWith("Cash ~g~") && !l.StartsWith("Round ~r~") && !l.StartsWith("+")).ToList();

        /// <summary>
        /// Sends one tick after each key and joins every output line, in key order, so subtitles
        /// and notifications from all the presses are returned together.
        /// </summary>
        static List<string> Keys(Game g, params string[] keys) => keys.SelectMany(k => g.Run("key " + k, "tick")).ToList();

        /// <summary>Kills zombies over rounds and picks up the money cases until the cash reaches the amount.</summary>
        internal static void Earn(Game g, int amount)
        {
            // Allows at most 40 kill-and-collect passes. If cash is still short after that, the
            // assertion below fails rather than looping forever.
            for (int i = 0; i < 40 && g.Cash() < amount; i++)
                g.Run("kill group zmZombie", "tick 3", "collect all", "tick 2");
            Assert.True(g.Cash() >= amount);
        }

        /// <summary>Opens the shop, moves to the item, selects it and answers Yes; returns the subtitles.</summary>
        internal static List<string> Buy(Game g, int item)
        {
            g.Run("key Z", "tick");
            // The highlighted row's index in the list, minus one for the title, gives the same
            // numbering as the item constants.
            int at = Menu(g, "Zombies").FindIndex(l => l.StartsWith("> ")) - 1;
            // Moves the cursor one row per key press, down or up, until it reaches the requested
            // item.
            for (; at < item; at++) Keys(g, "NumPad2");
            for (; at > item; at--) Keys(g, "NumPad8");
            // The first select opens the purchase prompt with Yes highlighted and the second
            // confirms it. Only subtitles are kept, with their 11-character "[subtitle] " prefix
            // removed.
            return Keys(g, "NumPad5", "NumPad5").Where(l => l.StartsWith("[subtitle] ")).Select(l => l.Substring(11)).ToList();
        }

        [Fact]
        public void ShopKeyOpensTheShopDuringAGameAndClosesIt()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                g.Run("key Z", "tick");
                Assert.Equal(new[] { "Zombies", "> Weapons", "~r~Buy Health - $5000", "~g~Buy Ammo - $10000",
                    "~b~Buy Airdrop - $20000", "~o~Buy Missile - $10000", "~g~Upgrade Vehicle - $22000" }, Menu(g, "Zombies"));
                g.Run("key Z", "tick");
                Assert.DoesNotContain("Zombies", g.Screen());

                // Over a purchase prompt the key closes the prompt and opens nothing.
                Keys(g, "Z", "NumPad2", "NumPad5");
                Assert.Equal(new[] { "Purchase Item", "Health", "> Yes", "No" }, Menu(g, "Purchase Item"));
                Keys(g, "Z");
                Assert.DoesNotContain(g.Screen(), l => l == "Zombies" || l == "Purchase Item");
            }
        }

        [Fact]
        public void WeaponsListEachCategoryAndAPurchaseGivesTheWeaponForItsPrice()
        {
            // Categories in the order the Weapons submenu lists them, each holding the names its
            // list must show.
            var categories = new[] { "Pistol,Combat Pistol,SNS Pistol,AP Pistol", "Pump Shotgun,Sawed Off,Heavy Shotgun,Bullpup Shotgun",
                "SMG,Combat PDW,Assault SMG", "Carbine Rifle,Special Carbine", "Assault Rifle", "MG,Combat MG", "Railgun,Minigun" };
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                // Opens the shop and enters the Weapons category list.
                Keys(g, "Z", "NumPad5");
                foreach (var names in categories)
                {
                    Keys(g, "NumPad5");
                    // Each expected row is "Name - $Cost", with the cost taken from
                    // Resources.BuyableWeapons, so the test follows the price table.
                    var expected = names.Split(',').Select(n => $"{n} - ${Resources.BuyableWeapons.First(w => w.FriendlyName == n).Cost}");
                    // Skips the title and strips the "> " highlight marker from the selected row.
                    Assert.Equal(expected, Menu(g, "Weapons").Skip(1).Select(l => l.TrimStart('>', ' ')));
                    // Back returns to the category list and NumPad2 steps to the next category.
                    Keys(g, "Back", "NumPad2");
                }
                // Down from Specials wraps back to Pistols.
                Keys(g, "NumPad5", "NumPad2", "NumPad5");
                Assert.Equal(new[] { "Purchase Item", "Combat Pistol", "> Yes", "No" }, Menu(g, "Purchase Item"));
                // Answering No returns to the weapon list with Combat Pistol still highlighted,
                // and the starting 15000 stays untouched.
                Keys(g, "NumPad2", "NumPad5");
                Assert.Contains("> Combat Pistol - $13500", Menu(g, "Weapons"));
                Assert.Equal(15000, g.Cash());

                // Reopens the prompt and confirms; 15000 - 13500 leaves 1500.
                var bought = Keys(g, "NumPad5", "NumPad8", "NumPad5");
                Assert.Contains("[subtitle] ~r~-13500", bought);
                Assert.Equal(1500, g.Cash());
                string player = g.Player();
                // Weapons are listed as name:ammo pairs, so the prefix shows the pistol was given,
                // and it is now the held weapon.
                Assert.Contains("CombatPistol:", Game.Field(player, "weapons"));
                Assert.Equal("CombatPistol", Game.Field(player, "current"));

                // Goes back to Combat Pistol, which costs 13500 against the 1500 left.
                Keys(g, "Z", "NumPad5", "NumPad5", "NumPad2");
                Assert.Contains("[subtitle] ~r~Low Balance!", Keys(g, "NumPad5", "NumPad5"));
                Assert.Equal(1500, g.Cash());
                // An unchanged player line shows that the refused purchase gave nothing.
                Assert.Equal(player, g.Player());
            }
        }

        [Fact]
        public void HealthAndAmmoAddToThePlayerForTheirPrices()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                // Pistol ammo is read from the "Pistol:N" entry, after its 7-character prefix.
                int pistol = int.Parse(Game.Field(g.Player(), "weapons").Split(',').First(w => w.StartsWith("Pistol:")).Substring(7));
                Assert.Equal("100", Game.Field(g.Player(), "health"));
                Assert.Equal(new[] { "~r~-5000" }, Buy(g, Health));
                // Health goes from 100 to 160 and cash from 15000 to 10000. The ammo purchase then
                // leaves 0.
                Assert.Equal("160", Game.Field(g.Player(), "health"));
                Assert.Equal(10000, g.Cash());
                Assert.Equal(new[] { "~r~-10000" }, Buy(g, Ammo));
                Assert.True(int.Parse(Game.Field(g.Player(), "weapons").Split(',').First(w => w.StartsWith("Pistol:")).Substring(7)) > pistol);
                Assert.Equal(0, g.Cash());
            }
        }

        [Fact]
        public void AnAirdropSendsAFighterJetWithAPilotEvenWithWorldPedsFightOffAndKeepsItsPriceOnceTheCrateDropped()
        {
            // Turns the WorldPedsFight setting off to show that it does not stop the purchased
            // jet.
            using (var folder = new GameFolder(GameFolder.DefaultIni("WorldPedsFight", "false")))
            {
                var g = folder.Start();
                g.StartGame();
                Earn(g, 20000);
                int cash = g.Cash();
                Assert.Empty(Jets(g));
                // The jet is the lazer and its pilot is the Pilot01SMM ped whose vehicle field
                // holds the jet's handle.
                Assert.Equal(new[] { "~r~-20000" }, Buy(g, Airdrop));
                int jet = Game.Handle(Jets(g).Single());
                string pilot = g.Entities().Single(l => l.Contains(" ped model=Pilot01SMM "));
                Assert.Equal(jet.ToString(), Game.Field(pilot, "vehicle"));
                Assert.Equal(cash - 20000, g.Cash());

                // The setting keeps ambient jets away, not the bought one: it drops its crate near the
                // player, and a pilot shot down after that refunds nothing.
                int crate = LootTests.Drop(g, jet).Single();
                // Killing the pilot after the crate has dropped removes the jet but prints no
                // failure, and the price stays spent.
                var lines = g.Run("kill " + Game.Handle(pilot), "tick 2");
                Assert.Null(g.Entities().FirstOrDefault(l => Game.Handle(l) == jet));
                Assert.DoesNotContain(lines, l => l.Contains("Airdrop failed"));
                Assert.Equal(cash - 20000, g.Cash());
                Assert.Contains(" pickup ", LootTests.Open(g, crate));
            }
        }

        [Fact]
        public void AMissileStrikesWhereTheNextShotLands()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                // A tick spawns the first zombies.
                g.Run("tick");
                var zombies = g.InGroup("zmZombie");
                // Zombies spawn on every side, some near the player: the one farthest from him is the
                // target, so that the strike spares him.
                var me = Pos(g.Player());
                var target = zombies.OrderBy(z => Pos(z).DistanceTo(me)).Last();
                // A plain shot before buying leaves the target alive, so any deaths after the
                // purchase come from the missile.
                g.Run("shoot " + Game.Handle(target), "tick");
                Assert.Contains(Game.Handle(target), g.InGroup("zmZombie").Select(Game.Handle));

                Assert.Equal(new[] { "~r~-10000" }, Buy(g, Missile));
                // 15000 - 10000 = 5000.
                Assert.Equal(5000, g.Cash());
                g.Run("shoot " + Game.Handle(target), "tick");
                var alive = g.InGroup("zmZombie").Select(Game.Handle).ToList();
                foreach (var z in zombies)
                {
                    float distance = Pos(z).DistanceTo(Pos(target));
                    // Zombies within 2 m of the target must die and those beyond 6.5 m must live;
                    // those in between are not checked.
                    if (distance <= 2f) Assert.DoesNotContain(Game.Handle(z), alive);
                    if (distance > 6.5f) Assert.Contains(Game.Handle(z), alive);
                }

                // The missile is spent: the next shot brings nothing down (a few ticks let a new round begin
                // if the strike took every zombie).
                g.Run("tick 5");
                int other = Game.Handle(g.InGroup("zmZombie").First());
                g.Run("shoot " + other, "tick");
                Assert.Contains(other, g.InGroup("zmZombie").Select(Game.Handle));
            }
        }

        [Fact]
        public void VehicleArmourFitsSpikesOnceAndOnlyWhenSeatedInAVehicle()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                // 44000 covers two 22000 upgrades, so the second purchase could only be refused
                // for an already fitted upgrade.
                Earn(g, 44000);
                int cash = g.Cash();
                // Bought on foot, the upgrade is refused with no charge and no spikes.
                Assert.Equal(new[] { "~r~No Vehicle!" }, Buy(g, Armour));
                Assert.Empty(Spikes(g));
                Assert.Equal(cash, g.Cash());

                g.Run("enter");
                string vehicle = Game.Field(g.Player(), "vehicle");
                Assert.Equal(new[] { "~r~-22000" }, Buy(g, Armour));
                var spikes = Spikes(g);
                Assert.NotEmpty(spikes);
                // Every spike line must be attached to the handle of the vehicle the player sits
                // in.
                Assert.All(spikes, s => Assert.Equal(vehicle, Game.Field(s, "attached")));
                Assert.Equal(cash - 22000, g.Cash());

                // Spikes already fitted: a second purchase takes nothing.
                Assert.Empty(Buy(g, Armour));
                Assert.Contains("[notify] Upgrade already added.", g.Output);
                Assert.Equal(spikes.Count, Spikes(g).Count);
                Assert.Equal(cash - 22000, g.Cash());
            }
        }

        [Fact]
        public void EveryPurchaseWithTooLittleCashIsRefused()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                // Entering a vehicle first means the Armour refusal can only be caused by cash.
                g.Run("enter");
                var jets = Jets(g);
                // With the starting 15000, Airdrop (20000) and Armour (22000) are both refused.
                Assert.Equal(new[] { "~r~Low Balance!" }, Buy(g, Airdrop));
                Assert.Equal(new[] { "~r~Low Balance!" }, Buy(g, Armour));
                Assert.Equal(jets, Jets(g));
                Assert.Empty(Spikes(g));
                Assert.Equal(15000, g.Cash());

                // A missile leaves 5000, which is too little for Missile or Ammo at 10000 each;
                // Health then takes the last 5000, and a second Health at 0 is refused.
                Buy(g, Missile);
                Assert.Equal(new[] { "~r~Low Balance!" }, Buy(g, Missile));
                Assert.Equal(new[] { "~r~Low Balance!" }, Buy(g, Ammo));
                Assert.Equal(5000, g.Cash());
                Buy(g, Health);
                string player = g.Player();
                Assert.Equal(new[] { "~r~Low Balance!" }, Buy(g, Health));
                Assert.Equal(0, g.Cash());
                Assert.Equal(player, g.Player());
            }
        }
        /// <summary>
        /// No host command makes the player hold a weapon the shop does not sell, so the ammo
        /// purchase runs here on the program's own PurchaseMenu, with the ped holding a bat.
        /// </summary>
        [Fact]
        public void AmmoForAWeaponThatIsNotSoldCostsNothingAndGivesNothing()
        {
            using (var folder = new GameFolder(GameFolder.DefaultIni()))
            {
                // Code run in-process resolves relative paths against the game folder.
                Environment.CurrentDirectory = folder.Dir;
                BuyAmmoHolding(GTA.Native.WeaponHash.Bat, out int batBalance, out var batLines);
                // With a bat held, balance stays at 15000 and nothing is written; with a pistol,
                // 10000 is charged.
                Assert.Equal(15000, batBalance);
                Assert.Empty(batLines);
                BuyAmmoHolding(GTA.Native.WeaponHash.Pistol, out int pistolBalance, out var pistolLines);
                Assert.Equal(5000, pistolBalance);
                Assert.Equal(new[] { "[subtitle] ~r~-10000" }, pistolLines);
            }
        }

        /// <summary>
        /// Runs one ammo purchase in-process and returns the buyer's balance and the captured
        /// output.
        /// </summary>
        static void BuyAmmoHolding(GTA.Native.WeaponHash weapon, out int balance, out List<string> lines)
        {
            var output = new List<string>();
            var writer = GTA.Host.Writer;
            var saved = ScriptBase.ScriptBase.CurrentGame;
            // Sends host output into a list. This line and the CurrentGame swap are undone in the
            // finally block so later tests see the previous writer and game.
            GTA.Host.Writer = output.Add;
            try
            {
                var player = new ScriptBase.GameEntities.Player(GTA.Game.Player.Character);
                // A fresh ZombieGame whose only player is this one, so the purchase charges this
                // player's balance.
                ScriptBase.ScriptBase.CurrentGame = new ScriptBase.ZombieGame(new List<ScriptBase.GameEntities.Player> { player });
                // Gives 15000, the same as the starting cash in hosted games.
                player.AddToBalance(15000);
                player.Ped.Weapons.Give(weapon, 1, true, true);
                var ammo = new ScriptBase.GameObjects.Loot(ScriptBase.Enums.LootType.Ammo);
                new ScriptBase.Menus.PurchaseMenu<ScriptBase.GameObjects.Loot>(ammo, "Ammo", -1).CompletePurchase(ammo, -1);
                balance = player.Balance;
                lines = output;
            }
            finally
            {
                GTA.Host.Writer = writer;
                ScriptBase.ScriptBase.CurrentGame = saved;
            }
        }
    }
}
