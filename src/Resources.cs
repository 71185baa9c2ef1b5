/*
 * Holds static lookup tables: weapons for sale with their prices and ammo prices, prices for
 * weapon attachments and camos, and vehicle models used for road barriers. All three are public,
 * mutable static fields. Any code can add, remove or change entries at runtime, and every reader
 * sees the change. Nothing here enforces a relation between the tables, such as which components
 * fit which weapon.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;

using ScriptBase.Enums;
using ScriptBase.Structs;

/// <summary>
/// Has only static members, so the tables are built once, the first time the class is used.
/// </summary>
public class Resources {
    /// <summary>
    /// There are 19 entries and they are not sorted by price: the Musket at 22000 comes after the
    /// Minigun at 75000. Code that wants price order must sort the list itself. Base prices run
    /// from 10000 to 75000 and ammo prices from 10000 to 30000.
    /// </summary>
    public static List<BuyableWeapon> BuyableWeapons = new List<BuyableWeapon> {
        new BuyableWeapon () {
            // Each entry uses an object initializer that sets Hash, FriendlyName, Cost, Active and
            // AmmoCost, and every entry here sets Active to true. Members left unset keep their
            // default values. The trailing comma after AmmoCost in this first entry is legal C#.
            Hash = WeaponHash.Pistol,
                FriendlyName = "Pistol",
                Cost = 10000,
                Active = true,
                AmmoCost = 10000,
        },
        new BuyableWeapon () {
            Hash = WeaponHash.CombatPistol,
                FriendlyName = "Combat Pistol",
                Cost = 13500,
                Active = true,
                AmmoCost = 10000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.SNSPistol,
                FriendlyName = "SNS Pistol",
                Cost = 15000,
                Active = true,
                AmmoCost = 12500
        },

        new BuyableWeapon () {
            Hash = WeaponHash.APPistol,
                FriendlyName = "AP Pistol",
                Cost = 20000,
                Active = true,
                AmmoCost = 12500
        },

        new BuyableWeapon () {
            Hash = WeaponHash.PumpShotgun,
                FriendlyName = "Pump Shotgun",
                Cost = 26000,
                Active = true,
                AmmoCost = 14000
        },
        new BuyableWeapon () {
            Hash = WeaponHash.SawnOffShotgun,
                FriendlyName = "Sawed Off",
                Cost = 26500,
                Active = true,
                AmmoCost = 14200
        },
        new BuyableWeapon () {
            Hash = WeaponHash.HeavyShotgun,
                FriendlyName = "Heavy Shotgun",
                Cost = 28000,
                Active = true,
                AmmoCost = 14500
        },
        new BuyableWeapon () {
            Hash = WeaponHash.BullpupShotgun,
                FriendlyName = "Bullpup Shotgun",
                Cost = 28000,
                Active = true,
                AmmoCost = 14500
        },
        new BuyableWeapon () {
            Hash = WeaponHash.SMG,
                FriendlyName = "SMG",
                Cost = 35000,
                Active = true,
                AmmoCost = 16000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.CombatPDW,
                FriendlyName = "Combat PDW",
                Cost = 38000,
                Active = true,
                AmmoCost = 16500
        },
        new BuyableWeapon () {
            Hash = WeaponHash.CarbineRifle,
                FriendlyName = "Carbine Rifle",
                Cost = 38500,
                Active = true,
                AmmoCost = 16500
        },
        new BuyableWeapon () {
            Hash = WeaponHash.SpecialCarbine,
                FriendlyName = "Special Carbine",
                Cost = 40000,
                Active = true,
                AmmoCost = 17000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.AssaultSMG,
                FriendlyName = "Assault SMG",
                Cost = 42000,
                Active = true,
                AmmoCost = 17000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.AssaultRifle,
                FriendlyName = "Assault Rifle",
                Cost = 44000,
                Active = true,
                AmmoCost = 17500
        },

        new BuyableWeapon () {
            Hash = WeaponHash.MG,
                FriendlyName = "MG",
                Cost = 45000,
                Active = true,
                AmmoCost = 18000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.CombatMG,
                FriendlyName = "Combat MG",
                Cost = 50000,
                Active = true,
                AmmoCost = 18500
        },

        new BuyableWeapon () {
            Hash = WeaponHash.Railgun,
                FriendlyName = "Railgun",
                Cost = 60000,
                Active = true,
                AmmoCost = 25000
        },

        new BuyableWeapon () {
            Hash = WeaponHash.Minigun,
                FriendlyName = "Minigun",
                Cost = 75000,
                Active = true,
                AmmoCost = 30000
        },
        new BuyableWeapon () {
            Hash = WeaponHash.Musket,
                FriendlyName = "Musket",
                Cost = 22000,
                Active = true,
                AmmoCost = 12000
        }
    };

    /// <summary>
    /// The collection initializer calls Add for each pair, so a repeated key would throw while the
    /// class is first being set up and make the whole class unusable. Prices run from 3000 to
    /// 25000.
    /// </summary>
    public static Dictionary<ScriptBase.Enums.WeaponComponent, int> BuyableWeaponComponents = new Dictionary<ScriptBase.Enums.WeaponComponent, int> {
        { ScriptBase.Enums.WeaponComponent.Flashlight, 3000 },
        { ScriptBase.Enums.WeaponComponent.Supressor, 5000 },
        { ScriptBase.Enums.WeaponComponent.Scope, 10000 },
        { ScriptBase.Enums.WeaponComponent.ExtendedClip, 12000 },
        { ScriptBase.Enums.WeaponComponent.Grip, 11000 },
        { ScriptBase.Enums.WeaponComponent.ArmyCamo, 7500 },
        { ScriptBase.Enums.WeaponComponent.GreenCamo, 10000 },
        { ScriptBase.Enums.WeaponComponent.OrangeCamo, 15000 },
        { ScriptBase.Enums.WeaponComponent.PinkCamo, 15000 },
        { ScriptBase.Enums.WeaponComponent.LSPDCamo, 15500 },
        { ScriptBase.Enums.WeaponComponent.PlatinumCamo, 17000 },
        { ScriptBase.Enums.WeaponComponent.GoldCamo, 25000 }
    };

    /// <summary>
    /// There are 23 models. One is given only as a raw numeric hash, cast inside unchecked, so that
    /// a model without an enum name in use here can still be listed. That value is not checked
    /// against the enum.
    /// </summary>
    public static List<VehicleHash> RoadBarrierVehicles = new List<VehicleHash> {
        VehicleHash.BfInjection,
        VehicleHash.Bison,
        VehicleHash.Police,
        VehicleHash.Sanchez,
        VehicleHash.Tornado2,
        VehicleHash.Akuma,
        VehicleHash.FireTruck,
        VehicleHash.JB700,
        VehicleHash.Tornado4,
        VehicleHash.Patriot,
        VehicleHash.Bus,
        VehicleHash.Futo,
        VehicleHash.Ninef,
        VehicleHash.Police2,
        VehicleHash.Police3,
        VehicleHash.Police4,
        VehicleHash.Burrito,
        VehicleHash.Burrito3,
        VehicleHash.TowTruck,
        unchecked ((VehicleHash) (-1403128555)),
        VehicleHash.Washington,
        VehicleHash.Trash,
        VehicleHash.Trash2
    };
}
