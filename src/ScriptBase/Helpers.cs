/*
 * Static helpers for the zombie script. They rebuild the ini file from an embedded resource, flip
 * boolean settings stored as the strings "true"/"false" through Configuration, sort weapon hashes
 * into WeaponType groups, price ammo and pick a random list element. GetWeaponAmmoCost relies on
 * the WeaponHash overload of GetWeaponType and on Resources.BuyableWeapons, so a weapon's price
 * comes from its buyable entry first and from its type group second. No state is kept between
 * calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GTA.Native;
using ScriptBase.GameEntities;
using ScriptBase.Enums;
using ScriptBase.Structs;

namespace ScriptBase
{
    public static class Helpers
    {
        /// <summary>
        /// Replaces the ini with defaults: any existing file is deleted first, then every line of
        /// the embedded resource is written out. The path is relative, so it resolves against the
        /// process's working directory.
        /// </summary>
        public static void CreateConfig()
        {
            try
            {
                string configPath = @"scripts\GTAV_Zombie.ini";
                if (File.Exists(configPath))
                    File.Delete(configPath);

                Logger.Log("Creating configuration file...");

                // Generate the default ini from our resource
                IList<string> scriptResource = Utils.RetrieveInternalResource(GTAV_Zombie.Properties.Resources.GTAV_Zombie);

                // Write the contents of our iList
                Utils.WriteListToFile(scriptResource, configPath);
            }
            catch (Exception ex)
            {
                Logger.Log("Creating configuration file failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Flips a stored flag and returns the value it now holds. Only the exact lowercase string
        /// "true" counts as set. Null, "True", "1" or any other value is treated as unset, so the
        /// setting is written as "true" and true is returned.
        /// </summary>
        public static bool ToggleConfigSetting(string section, string key)
        {

            if (Configuration.ReadValue(section, key) == "true")
            {
                Configuration.WriteValue(section, key, "false");
                return false;
            }
            else
            {
                Configuration.WriteValue(section, key, "true");
                return true;
            }
        }

        /// <summary>
        /// Maps a game weapon to its group by its Hash. The checks run in order and the first
        /// matching group wins. Any hash not listed here gives Unknown. This list must stay in step
        /// with the WeaponHash overload below, which GetWeaponAmmoCost uses.
        /// </summary>
        public static WeaponType GetWeaponType(GTA.Weapon weapon)
        {
            if (weapon.Hash == GTA.Native.WeaponHash.Knife ||
                weapon.Hash == GTA.Native.WeaponHash.Hammer ||
                weapon.Hash == GTA.Native.WeaponHash.Bottle ||
                weapon.Hash == GTA.Native.WeaponHash.Bat ||
                weapon.Hash == GTA.Native.WeaponHash.Crowbar ||
                weapon.Hash == GTA.Native.WeaponHash.Knife ||
                weapon.Hash == GTA.Native.WeaponHash.StunGun ||
                weapon.Hash == GTA.Native.WeaponHash.Unarmed)
                return WeaponType.Melee;

            if (weapon.Hash == GTA.Native.WeaponHash.Pistol || 
                weapon.Hash == GTA.Native.WeaponHash.CombatPistol ||
                weapon.Hash == GTA.Native.WeaponHash.APPistol ||
                weapon.Hash == GTA.Native.WeaponHash.HeavyPistol ||
                weapon.Hash == GTA.Native.WeaponHash.Pistol50 ||
                weapon.Hash == GTA.Native.WeaponHash.SNSPistol ||
                weapon.Hash == GTA.Native.WeaponHash.VintagePistol)
                return WeaponType.Pistol;

            if (weapon.Hash == GTA.Native.WeaponHash.Grenade ||
                weapon.Hash == GTA.Native.WeaponHash.StickyBomb ||
                weapon.Hash == GTA.Native.WeaponHash.Molotov ||
                weapon.Hash == GTA.Native.WeaponHash.SmokeGrenade ||
                weapon.Hash == GTA.Native.WeaponHash.ProximityMine)
                return WeaponType.Throwable;

            if (weapon.Hash == GTA.Native.WeaponHash.AssaultRifle ||
                weapon.Hash == GTA.Native.WeaponHash.AdvancedRifle ||
                weapon.Hash == GTA.Native.WeaponHash.MarksmanRifle)
                return WeaponType.Rifle;

            // CarbineRifle and SpecialCarbine form their own Carbine group rather than Rifle, so
            // SpecialCarbine returns Carbine, not Rifle.
            if (weapon.Hash == GTA.Native.WeaponHash.CarbineRifle ||
                weapon.Hash == GTA.Native.WeaponHash.SpecialCarbine)
                return WeaponType.Carbine;

            if (weapon.Hash == GTA.Native.WeaponHash.AssaultShotgun ||
                weapon.Hash == GTA.Native.WeaponHash.BullpupShotgun ||
                weapon.Hash == GTA.Native.WeaponHash.HeavyShotgun ||
                weapon.Hash == GTA.Native.WeaponHash.PumpShotgun ||
                weapon.Hash == GTA.Native.WeaponHash.SawnOffShotgun)
                return WeaponType.Shotgun;

            if (weapon.Hash == GTA.Native.WeaponHash.MG ||
                weapon.Hash == GTA.Native.WeaponHash.CombatMG)
                return WeaponType.MG;

            if (weapon.Hash == GTA.Native.WeaponHash.SMG ||
                weapon.Hash == GTA.Native.WeaponHash.AssaultSMG ||
                weapon.Hash == GTA.Native.WeaponHash.MicroSMG ||
                weapon.Hash == GTA.Native.WeaponHash.CombatPDW)
                return WeaponType.SMG;

            if (weapon.Hash == GTA.Native.WeaponHash.SniperRifle ||
                weapon.Hash == GTA.Native.WeaponHash.HeavySniper)
                return WeaponType.Sniper;

            if (weapon.Hash == GTA.Native.WeaponHash.Railgun ||
                weapon.Hash == GTA.Native.WeaponHash.Minigun)
                return WeaponType.Special;


            return WeaponType.Unknown;
        }

        /// <summary>
        /// Same grouping as the Weapon overload, but it takes the hash directly. A change to one
        /// list needs the same change in the other, or the two will disagree for the same weapon.
        /// </summary>
        public static WeaponType GetWeaponType(WeaponHash weapon)
        {
            if (weapon == WeaponHash.Knife ||
                weapon == WeaponHash.Hammer ||
                weapon == WeaponHash.Bottle ||
                weapon == WeaponHash.Bat ||
                weapon == WeaponHash.Crowbar ||
                weapon == WeaponHash.Knife ||
                weapon == WeaponHash.StunGun ||
                weapon == WeaponHash.Unarmed)
                return WeaponType.Melee;

            if (weapon == WeaponHash.Pistol ||
                weapon == WeaponHash.CombatPistol ||
                weapon == WeaponHash.APPistol ||
                weapon == WeaponHash.HeavyPistol ||
                weapon == WeaponHash.Pistol50 ||
                weapon == WeaponHash.SNSPistol ||
                weapon == WeaponHash.VintagePistol)
                return WeaponType.Pistol;

            if (weapon == WeaponHash.Grenade ||
                weapon == WeaponHash.StickyBomb ||
                weapon == WeaponHash.Molotov ||
                weapon == WeaponHash.SmokeGrenade ||
                weapon == WeaponHash.ProximityMine)
                return WeaponType.Throwable;

            if (weapon == WeaponHash.AssaultRifle ||
                weapon == WeaponHash.AdvancedRifle ||
                weapon == WeaponHash.MarksmanRifle)
                return WeaponType.Rifle;

            if (weapon == WeaponHash.CarbineRifle ||
                weapon == WeaponHash.SpecialCarbine)
                return WeaponType.Carbine;

            if (weapon == WeaponHash.AssaultShotgun ||
                weapon == WeaponHash.BullpupShotgun ||
                weapon == WeaponHash.HeavyShotgun ||
                weapon == WeaponHash.PumpShotgun ||
                weapon == WeaponHash.SawnOffShotgun)
                return WeaponType.Shotgun;

            if (weapon == WeaponHash.MG ||
                weapon == WeaponHash.CombatMG)
                return WeaponType.MG;

            if (weapon == WeaponHash.SMG ||
                weapon == WeaponHash.AssaultSMG ||
                weapon == WeaponHash.MicroSMG ||
                weapon == WeaponHash.CombatPDW)
                return WeaponType.SMG;

            if (weapon == WeaponHash.SniperRifle ||
                weapon == WeaponHash.HeavySniper)
                return WeaponType.Sniper;

            if (weapon == WeaponHash.Railgun ||
                weapon == WeaponHash.Minigun)
                return WeaponType.Special;

            return WeaponType.Unknown;
        }

        /// <summary>
        /// Returns the ammo price for a weapon. A nonzero Cost on the matching
        /// Resources.BuyableWeapons entry takes priority. A zero Cost falls through to a flat price
        /// chosen by type group.
        /// </summary>
        public static int GetWeaponAmmoCost(WeaponHash weapon)
        {
            BuyableWeapon buyableWeapon = Resources.BuyableWeapons.Find(x => x.Hash == weapon);

            if (buyableWeapon.Cost != 0)
                return buyableWeapon.Cost;

            // Only firearm groups are priced here; Melee, Throwable, Sniper and Unknown reach the
            // final return of 0. For example, HeavySniper with a zero entry Cost gives 0, while
            // CombatPDW, grouped as SMG, gives 10000.
            switch (Helpers.GetWeaponType(weapon))
            {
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
        /// Picks one element uniformly. Each call seeds a new Random from a fresh Guid's hash, so
        /// calls in quick succession don't share a time-based seed. Next's upper bound is
        /// exclusive, so the index lies in 0..Count-1. An empty list gives index 0, and the indexer
        /// then throws ArgumentOutOfRangeException.
        /// </summary>
        public static T GetRandomListItem<T>(List<T> list)
        {
            int index = new Random(Guid.NewGuid().GetHashCode()).Next(0, list.Count);
            return list[index];
        }

    }
}
