/*
 * Shared helpers for the mod: rebuilding the INI settings file from an embedded resource, flipping
 * a true/false setting, mapping weapon hashes to a weapon class, pricing ammunition from the
 * buyable-weapon list with a per-class fallback, and picking a random list element.
 * GetWeaponAmmoCost relies on the WeaponHash overload of GetWeaponType, so moving a hash to
 * another class there also changes its fallback price. All members are static and keep no state of
 * their own.
 */
using GTA;
using GTA.Native;
using GTAV_Zombie.Enums;
using GTAV_Zombie.Structs;
using GTAV_Zombie.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GTAV_Zombie {
    public static class Helpers {
        /// <summary>
        /// Always starts from a fresh copy: any existing scripts\GTAV_Zombie.ini is deleted before
        /// the resource lines are written, so edits made to it are lost. Any exception is caught
        /// and dropped, so callers get no signal if the file could not be written.
        /// </summary>
        public static void CreateConfig() {
            try {
                string configPath = "scripts\\GTAV_Zombie.ini";
                if (File.Exists(configPath)) File.Delete(configPath);
                Logger.Log("Creating configuration file...");
                IList<string> contents = Utils.RetrieveInternalResource(Properties.Resources.GTAV_Zombie);
                Utils.WriteListToFile(contents, configPath);
            } catch { }
        }

        /// <summary>
        /// Returns the value just written. Only the exact lowercase string true counts as on; a
        /// missing key, an empty value or True all become true. Example: a stored false is
        /// overwritten with true and true is returned.
        /// </summary>
        public static bool ToggleConfigSetting(string section, string key) {
            if (Configuration.ReadValue(section, key) == "true") {
                Configuration.WriteValue(section, key, "false");
                return false;
            } else {
                Configuration.WriteValue(section, key, "true");
                return true;
            }
        }

        /// <summary>
        /// Checks the classes in order and returns on the first match, so each hash maps to exactly
        /// one class; any hash not listed here comes back as Unknown.
        /// </summary>
        public static WeaponType GetWeaponType(Weapon weapon) {
            
            if (weapon.Hash == WeaponHash.Knife || weapon.Hash == WeaponHash.Hammer || weapon.Hash == WeaponHash.Hatchet 
                || weapon.Hash == WeaponHash.Bat || weapon.Hash == WeaponHash.Crowbar || weapon.Hash == WeaponHash.Knife
                || weapon.Hash == WeaponHash.StunGun || weapon.Hash == WeaponHash.Unarmed) {
                return WeaponType.Melee;
            }

            else if (weapon.Hash == WeaponHash.Pistol || weapon.Hash == WeaponHash.CombatPistol || weapon.Hash == WeaponHash.APPistol
                || weapon.Hash == WeaponHash.HeavyPistol || weapon.Hash == WeaponHash.Pistol50 || weapon.Hash == WeaponHash.SNSPistol
                || weapon.Hash == WeaponHash.VintagePistol) {
                return WeaponType.Pistol;
            }

            else if (weapon.Hash == WeaponHash.Grenade || weapon.Hash == WeaponHash.StickyBomb || weapon.Hash == WeaponHash.Molotov 
                || weapon.Hash == WeaponHash.SmokeGrenade || weapon.Hash == WeaponHash.ProximityMine) {
                return WeaponType.Throwable;
            }

            //Rifles
            else if (weapon.Hash == WeaponHash.AssaultRifle || weapon.Hash == WeaponHash.AdvancedRifle || weapon.Hash == WeaponHash.MarksmanRifle) {
                return WeaponType.Rifle;
            }

            //Carbines
            else if (weapon.Hash == WeaponHash.CarbineRifle || weapon.Hash == WeaponHash.SpecialCarbine) {
                return WeaponType.Carbine;
            }

            //Shotguns
            else if (weapon.Hash == WeaponHash.AssaultShotgun || weapon.Hash == WeaponHash.BullpupShotgun || weapon.Hash == WeaponHash.HeavyShotgun
                || weapon.Hash == WeaponHash.PumpShotgun || weapon.Hash == WeaponHash.SawnOffShotgun) {
                return WeaponType.Shotgun;
            }

            //SMGs
            else if (weapon.Hash == WeaponHash.SMG || weapon.Hash == WeaponHash.AssaultSMG || weapon.Hash == WeaponHash.MicroSMG) {
                return WeaponType.SMG;
            }

            else if (weapon.Hash == WeaponHash.SniperRifle || weapon.Hash == WeaponHash.HeavySniper) {
                return WeaponType.Sniper;
            }

            else if (weapon.Hash == WeaponHash.Railgun || weapon.Hash == WeaponHash.Minigun) {
                return WeaponType.Special;
            }

            else {
                return WeaponType.Unknown;
            }
        }

        /// <summary>
        /// Same first-match chain as the Weapon overload but taking a bare hash, and it also places
        /// MG and CombatMG under MG and CombatPDW under SMG.
        /// </summary>
        public static WeaponType GetWeaponType(WeaponHash weapon) {
            if (weapon == WeaponHash.Knife || weapon == WeaponHash.Hammer || weapon == WeaponHash.Hatchet
                || weapon == WeaponHash.Bat || weapon == WeaponHash.Crowbar || weapon == WeaponHash.Knife
                || weapon == WeaponHash.StunGun || weapon == WeaponHash.Unarmed) {
                return WeaponType.Melee;
            }

            else if (weapon == WeaponHash.Pistol || weapon == WeaponHash.CombatPistol || weapon == WeaponHash.APPistol
                || weapon == WeaponHash.HeavyPistol || weapon == WeaponHash.Pistol50 || weapon == WeaponHash.SNSPistol
                || weapon == WeaponHash.VintagePistol) {
                return WeaponType.Pistol;
            }

            else if (weapon == WeaponHash.Grenade || weapon == WeaponHash.StickyBomb || weapon == WeaponHash.Molotov
                || weapon == WeaponHash.SmokeGrenade || weapon == WeaponHash.ProximityMine) {
                return WeaponType.Throwable;
            }

            //Rifles
            else if (weapon == WeaponHash.AssaultRifle || weapon == WeaponHash.AdvancedRifle || weapon == WeaponHash.MarksmanRifle) {
                return WeaponType.Rifle;
            }

            //Carbines
            else if (weapon == WeaponHash.CarbineRifle || weapon == WeaponHash.SpecialCarbine) {
                return WeaponType.Carbine;
            }

            //Shotguns
            else if (weapon == WeaponHash.AssaultShotgun || weapon == WeaponHash.BullpupShotgun || weapon == WeaponHash.HeavyShotgun
                || weapon == WeaponHash.PumpShotgun || weapon == WeaponHash.SawnOffShotgun) {
                return WeaponType.Shotgun;
            }

            else if (weapon == WeaponHash.MG || weapon == WeaponHash.CombatMG) {
                return WeaponType.MG;
            }

            else if (weapon == WeaponHash.SMG || weapon == WeaponHash.AssaultSMG || weapon == WeaponHash.MicroSMG || weapon == WeaponHash.CombatPDW) {
                return WeaponType.SMG;
            }

            else if (weapon == WeaponHash.SniperRifle || weapon == WeaponHash.HeavySniper) {
                return WeaponType.Sniper;
            }

            else if (weapon == WeaponHash.Railgun || weapon == WeaponHash.Minigun) {
                return WeaponType.Special;
            }

            else {
                return WeaponType.Unknown;
            }
        }

        /// <summary>
        /// A weapon with a nonzero Cost in the buyable list is priced at that cost; otherwise the
        /// price comes from its class.
        /// </summary>
        public static int GetWeaponAmmoCost(WeaponHash weapon) {
            BuyableWeapon buyableWeapon = Resources.BuyableWeapons.Find(x => x.Hash == weapon);
            // A stored cost of zero is treated as no price and falls through to the class lookup.
            if (buyableWeapon.Cost != 0) return buyableWeapon.Cost;

            // Every priced class returns 10000; Melee, Throwable, Sniper and Unknown leave the
            // switch and get 0. Example: CombatPDW with no list cost maps to SMG and returns
            // 10000, while HeavySniper returns 0.
            switch (Helpers.GetWeaponType(weapon)) {
                case WeaponType.Pistol:
                    return 10000;

                case WeaponType.SMG:
                    return 10000;

                case WeaponType.Carbine:
                    return 10000;

                case WeaponType.Shotgun:
                    return 10000;

                case WeaponType.Rifle:
                    return 10000;

                case WeaponType.MG:
                    return 10000;

                case WeaponType.Special:
                    return 10000;
            }
            return 0;
        }

        /// <summary>
        /// Builds a new Random on each call, seeded from a fresh GUID's hash so back-to-back calls
        /// do not share a clock-based seed and repeat the same pick.
        /// </summary>
        public static T GetRandomListItem<T>(List<T> list) {
            Random random = new Random(Guid.NewGuid().GetHashCode());
            // The upper bound is exclusive, so the index runs from 0 to Count - 1; on an empty
            // list it is 0 and the indexer throws ArgumentOutOfRangeException.
            int randomIndex = random.Next(0, list.Count);

            return list[randomIndex];
        }
    }
}
