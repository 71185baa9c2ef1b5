/*
 * Drives airdrop jets, their crates and the loot inside through the host. Jets are found by model
 * and moved onto the player, then ticked until crates fall, and crates and loot are collected by
 * handle. Jets appear at random, so NewJet and Drop poll in bounded loops and throw when the bound
 * runs out. Timing checks count frames, and the waits here treat about 30 frames as one second, as
 * in the 755 frames set against 25 s. Scripted ammo is any loot whose model is not in PlainLoot,
 * and Shoot tells its kinds apart by the name shown when it is collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GTAV_Zombie.Tests
{
    /// <summary>Issue 7: airdrops and loot. Jets fly in at random, so each wait is a bounded loop.</summary>
    public class LootTests
    {
        /// <summary>
        /// Maps each plain loot model to the name shown after "+" when it is collected; any model
        /// missing here is treated as scripted ammo.
        /// </summary>
        static readonly Dictionary<string, string> PlainLoot = new Dictionary<string, string> {
            ["ArmorStandard"] = "Armour", ["HealthStandard"] = "Health", ["WeaponsAmmo"] = "Ammo", ["WeaponAppPistol"] = "AP Pistol",
            ["WeaponCarbineRifle"] = "Carbine Rifle", ["WeaponMg"] = "Machine Gun", ["WeaponMicroSmg"] = "Micro SMG", ["WeaponCombatMg"] = "Combat MG",
            ["WeaponCombatPistol"] = "Combat Pistol", ["WeaponGrenade"] = "Grenade", ["WeaponMolotov"] = "Molotov", ["WeaponHeavySniper"] = "Heavy Sniper" };

        static int H(string entity) => Game.Handle(entity);
        static List<string> Pickups(Game g) => g.Entities().Where(l => l.Contains(" pickup ")).ToList();
        static List<int> Jets(Game g) => g.Entities().Where(l => l.Contains(" vehicle model=lazer ")).Select(H).ToList();
        /// <summary>
        /// Null once no entity has the handle, which the tests use to check that an entity was
        /// removed.
        /// </summary>
        static string Entity(Game g, int handle) => g.Entities().FirstOrDefault(l => H(l) == handle);

        /// <summary>Ticks until a new jet flies in (4% each 10 s; 500 tries miss with p &lt; 2e-9).</summary>
        static int NewJet(Game g)
        {
            // Jets already present are excluded, so only one that arrives during the wait is
            // returned.
            var known = Jets(g);
            for (int i = 0; i < 500; i++)
            {
                // 303 frames is a little over 10 s at the rate above, so each try spans one
                // 10-second draw.
                g.Run("tick 303");
                var jet = Jets(g).Except(known).ToList();
                if (jet.Count > 0) return jet[0];
            }
            throw new Exception("no jet flew in");
        }

        /// <summary>Moves the jets to the player and ticks until each has dropped its crate.</summary>
        internal static List<int> Drop(Game g, params int[] jets)
        {
            // One move per jet to the player's handle, all issued before any tick.
            g.Run(jets.Select(j => $"move {j} {H(g.Player())}").ToArray());
            for (int i = 0; i < 200; i++)
            {
                // Counts every crate in the world, so it expects none to be left over from earlier
                // drops.
                var crates = Pickups(g).Where(l => l.Contains(" model=prop_box_wood05a ")).Select(H).ToList();
                if (crates.Count == jets.Length) return crates;
                g.Run("tick");
            }
            throw new Exception("no crate");
        }

        /// <summary>Collects the crate; returns the loot pickup that appears.</summary>
        internal static string Open(Game g, int crate)
        {
            // Handles are taken before collecting so the loot is whichever handle appears
            // afterwards; Single throws if none or several appear.
            var before = Pickups(g).Select(H).ToList();
            g.Run($"collect {crate}", "tick");
            return Pickups(g).Single(l => !before.Contains(H(l)));
        }

        /// <summary>Earns 20000 over rounds and buys an airdrop; returns the jets that appeared meanwhile
        /// (the bought one, and rarely an ambient one that flew in at the same moment).</summary>
        static List<int> EarnAndBuyAirdrop(Game g)
        {
            ShopTests.Earn(g, 20000);
            var known = Jets(g);
            // The lines Buy returns must be exactly the price deducted.
            Assert.Equal(new[] { "~r~-20000" }, ShopTests.Buy(g, ShopTests.Airdrop));
            // Jets present after the purchase but not before, usually just the bought one.
            return Jets(g).Except(known).ToList();
        }

        [Fact]
        public void AJetNearThePlayerDropsACrateThatOpensIntoLoot()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                int jet = NewJet(g);
                // Moving the jet onto the player brings the inbound notice within one frame.
                Assert.Contains("[notify] Airdrop Inbound", g.Run($"move {jet} {H(g.Player())}", "tick"));
                // The crate is still absent 145 frames after arrival and present 10 frames later,
                // which bounds when the drop happens.
                g.Run("tick 145");
                Assert.DoesNotContain(Pickups(g), l => l.Contains("prop_box_wood05a"));
                g.Run("tick 10");
                string crate = Pickups(g).Single(l => l.Contains(" model=prop_box_wood05a "));
                Assert.Equal("351/flashing", Game.Field(crate, "blip"));
                // Field stops at the first space, so this compares only the x part of the two
                // positions.
                Assert.Equal(Game.Field(Entity(g, jet), "pos"), Game.Field(crate, "pos"));
                string loot = Open(g, H(crate));
                // The loot spawns at the crate's x coordinate.
                Assert.Equal(Game.Field(crate, "pos").Split(',')[0], Game.Field(loot, "pos").Split(',')[0]);
            }
        }

        [Fact]
        public void CollectedPlainLootGivesItsNameOnceAndEnds()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                string loot = null;
                // Up to 12 drops, until one of them yields plain loot.
                for (int i = 0; i < 12 && loot == null; i++)
                {
                    string l = Open(g, Drop(g, NewJet(g)).Single());
                    if (PlainLoot.ContainsKey(Game.Field(l, "model"))) loot = l;
                }
                Assert.NotNull(loot);
                // Collects, waits 100 frames, then dumps the screen: exactly one "+name" notice
                // must appear, and no expiry countdown, because plain loot has none.
                var lines = g.Run($"collect {H(loot)}", "tick 100", "screen");
                Assert.Equal(new[] { "[notify] +" + PlainLoot[Game.Field(loot, "model")] }, lines.Where(l => l.StartsWith("[notify] +")));
                Assert.DoesNotContain(lines, l => l.Contains("Expires"));
            }
        }

        [Fact]
        public void ScriptedAmmoActsOnEachShotThenCountsDownAndStops()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                string name = null;
                // Up to 45 drops until collected loot turns out to be scripted ammo; each loot is
                // collected either way, so none stays on the ground.
                for (int i = 0; i < 45 && name == null; i++)
                {
                    string loot = Open(g, Drop(g, NewJet(g)).Single());
                    // Substring(10) drops the "[notify] +" prefix, e.g. "[notify] +Vanishing Ammo"
                    // gives "Vanishing Ammo".
                    var got = g.Run($"collect {H(loot)}", "tick 3").Single(l => l.StartsWith("[notify] +")).Substring(10);
                    if (!PlainLoot.ContainsKey(Game.Field(loot, "model"))) name = got;
                }
                Assert.NotNull(name);
                // Two shots show that the ammo acts on each shot, not only the first.
                Shoot(g, name, true);
                Shoot(g, name, true);

                var seen = new List<int>();
                // Records each countdown value when it changes, stopping once 0 is seen or after
                // 2500 frames; the values must run 9 down to 0, none skipped or repeated.
                for (int i = 0; i < 2500 && !seen.Contains(0); i++)
                    foreach (var l in g.Run("tick", "screen").Where(l => l.StartsWith($"[screen] ~g~{name} Expires: ")))
                        if (seen.Count == 0 || seen.Last() != int.Parse(l.Substring(l.LastIndexOf(' ') + 1))) seen.Add(int.Parse(l.Substring(l.LastIndexOf(' ') + 1)));
                Assert.Equal(Enumerable.Range(0, 10).Reverse(), seen);
                // After the countdown and a short wait, the ammo must no longer act.
                g.Run("tick 40");
                Shoot(g, name, false);
            }
        }

        /// <summary>Shoots a zombie and checks whether the scripted ammo acted on the shot.</summary>
        static void Shoot(Game g, string name, bool acts)
        {
            for (int i = 0; i < 5 && g.InGroup("zmZombie").Count == 0; i++) g.Run("tick"); // a new round after a sweep
            var alive = g.InGroup("zmZombie");
            var me = ShopTests.Pos(g.Player());
            // Targets the zombie farthest from the player.
            string target = alive.OrderBy(z => ShopTests.Pos(z).DistanceTo(me)).Last();
            int zombie = H(target);
            g.Run($"shoot {zombie}");
            // Weapons are read before the shot's frame runs, so the clip can be compared before
            // and after.
            string clip = Game.Field(g.Player(), "weapons");
            g.Run("tick");
            string hit = Entity(g, zombie), player = g.Player();
            if (name == "Vanishing Ammo") // it takes the first zombie within 4 m of the hit, which may stand beside the one shot
                hit = alive.Where(z => ShopTests.Pos(z).DistanceTo(ShopTests.Pos(target)) < 4f).Select(z => Entity(g, H(z))).FirstOrDefault(e => e?.Contains(" dead ") == true) ?? hit;
            if (name == "Infinite Ammo")
                Assert.Equal(acts, Game.Field(player, "weapons").Contains("/clip12") && clip.Contains("/clip11"));
            else
                Assert.Equal(acts, hit.Contains(" dead "));
            if (name == "Vanishing Ammo") Assert.Equal(acts, hit.EndsWith(" invisible"));
            // For the remaining kinds, the dead zombie's killer field must read 1.
            if (acts && name != "Infinite Ammo" && name != "Vanishing Ammo") Assert.Equal("1", Game.Field(hit, "killer"));
        }

        [Fact]
        public void UncollectedLootGoesFortySecondsAfterItAppears()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                int jet = NewJet(g);
                g.Run("tick 1250"); // the jet takes 41 s to come near: its loot was packed long before it appears
                // The loot appears when the crate is opened; from then it must last 1180 frames
                // and be gone within 60 more, which brackets 40 s.
                string loot = Open(g, Drop(g, jet).Single());
                g.Run("tick 1180");
                Assert.NotNull(Entity(g, H(loot)));
                var lines = g.Run("tick 60");
                Assert.Null(Entity(g, H(loot)));
                // Loot that expires must not be given to the player.
                Assert.DoesNotContain(lines, l => l.StartsWith("[notify] +"));
            }
        }

        [Fact]
        public void CratesLeftAloneCountDownAndExpireRefundingOnlyABoughtOne()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                int ambient = NewJet(g);
                // One ambient jet and one bought jet, so the refunded path and the unrefunded path
                // run together.
                var jets = EarnAndBuyAirdrop(g);
                jets.Add(ambient);
                var crates = Drop(g, jets.ToArray());
                int cash = g.Cash();

                var lines = new List<string>();
                var countdown = new List<string>();
                // Frames are counted from when both crates are down: the countdown starts between
                // frames 755 and 790, and no expiry notice comes before frame 1360.
                for (int frame = 1; frame < 1400; frame++)
                {
                    var now = g.Run("tick", "screen");
                    lines.AddRange(now);
                    var text = now.FirstOrDefault(l => l.StartsWith("[screen] ~r~Airdrop Expires: "));
                    // Keeps each distinct countdown text once, in the order it was first seen.
                    if (text != null && !countdown.Contains(text)) countdown.Add(text);
                    if (frame < 755) Assert.Null(text); // nothing before 25 s
                    if (frame == 790) Assert.NotNull(text);
                    if (frame < 1360) Assert.DoesNotContain("[notify] Airdrop Expired", now);
                }
                // The countdown runs from 20 down to 1 and shows every value.
                Assert.Equal(Enumerable.Range(1, 20).Reverse().Select(n => "[screen] ~r~Airdrop Expires: " + n), countdown);
                Assert.Equal(crates.Count, lines.Count(l => l == "[notify] Airdrop Expired"));
                // Only the bought crate refunds, and it refunds 25000 after 20000 was paid.
                Assert.Equal(1, lines.Count(l => l == "[notify] Refunded 25000"));
                Assert.All(crates, c => Assert.Null(Entity(g, c)));
                Assert.Equal(cash + 25000, g.Cash());

                // The bought jet did drop its crate, so giving up later refunds nothing more.
                lines = g.Run("tick 3600");
                Assert.All(jets, j => Assert.Null(Entity(g, j)));
                Assert.DoesNotContain(lines, l => l.Contains("Airdrop failed"));
                Assert.Equal(cash + 25000, g.Cash());
            }
        }

        [Fact]
        public void AJetThatNeverReachesThePlayerGivesUpRefundingOnlyABoughtOne()
        {
            using (var folder = new GameFolder())
            {
                var g = folder.Start();
                g.StartGame();
                int ambient = NewJet(g);
                // The jets are never moved toward the player, so neither reaches the drop point.
                int bought = EarnAndBuyAirdrop(g).First();
                int cash = g.Cash();
                // The bought jet still exists after 3400 frames and is gone within 200 more.
                var lines = g.Run("tick 3400");
                Assert.NotNull(Entity(g, bought));
                lines.AddRange(g.Run("tick 200"));
                Assert.Null(Entity(g, bought));
                Assert.Null(Entity(g, ambient));
                // There is a single failure notice, so the ambient jet giving up refunds nothing.
                Assert.Equal(new[] { "[notify] Airdrop failed to reach your location\nRefunded 25000" }, lines.Where(l => l.Contains("Airdrop failed")));
                Assert.Equal(cash + 25000, g.Cash());

                // So does one whose pilot is killed far from the player.
                bought = EarnAndBuyAirdrop(g).First();
                cash = g.Cash();
                // The pilot is the ped whose vehicle field holds the bought jet's handle.
                string pilot = g.Entities().First(l => l.Contains(" ped ") && Game.Field(l, "vehicle") == bought.ToString());
                // Two frames after the kill, the jet is gone and the refund has been paid.
                lines = g.Run("kill " + H(pilot), "tick 2");
                Assert.Null(Entity(g, bought));
                Assert.Contains("[notify] Airdrop failed to reach your location\nRefunded 25000", lines);
                Assert.Equal(cash + 25000, g.Cash());
            }
        }
    }
}
