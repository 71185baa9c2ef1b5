/*
 * Stand-in for the script host's API: the model, weapon and pickup names the program uses. Each takes
 * the game's one-at-a-time hash of its lower-cased name, as GET_HASH_KEY gives it.
 */
namespace GTA.Native
{
    public enum WeaponHash
    {
        APPistol = 584646201, // weapon_appistol
        AdvancedRifle = -1357824103, // weapon_advancedrifle
        AssaultRifle = -1074790547, // weapon_assaultrifle
        AssaultSMG = -270015777, // weapon_assaultsmg
        AssaultShotgun = -494615257, // weapon_assaultshotgun
        Bat = -1786099057, // weapon_bat
        Bottle = -102323637, // weapon_bottle
        BullpupShotgun = -1654528753, // weapon_bullpupshotgun
        CarbineRifle = -2084633992, // weapon_carbinerifle
        CombatMG = 2144741730, // weapon_combatmg
        CombatPDW = 171789620, // weapon_combatpdw
        CombatPistol = 1593441988, // weapon_combatpistol
        Crowbar = -2067956739, // weapon_crowbar
        Grenade = -1813897027, // weapon_grenade
        Hammer = 1317494643, // weapon_hammer
        Hatchet = -102973651, // weapon_hatchet
        HeavyPistol = -771403250, // weapon_heavypistol
        HeavyShotgun = 984333226, // weapon_heavyshotgun
        HeavySniper = 205991906, // weapon_heavysniper
        Knife = -1716189206, // weapon_knife
        MG = -1660422300, // weapon_mg
        MarksmanRifle = -952879014, // weapon_marksmanrifle
        MicroSMG = 324215364, // weapon_microsmg
        Minigun = 1119849093, // weapon_minigun
        Molotov = 615608432, // weapon_molotov
        Musket = -1466123874, // weapon_musket
        Pistol = 453432689, // weapon_pistol
        Pistol50 = -1716589765, // weapon_pistol50
        ProximityMine = -1420407917, // weapon_proxmine
        PumpShotgun = 487013001, // weapon_pumpshotgun
        Railgun = 1834241177, // weapon_railgun
        SMG = 736523883, // weapon_smg
        SNSPistol = -1076751822, // weapon_snspistol
        SawnOffShotgun = 2017895192, // weapon_sawnoffshotgun
        SmokeGrenade = -37975472, // weapon_smokegrenade
        SniperRifle = 100416529, // weapon_sniperrifle
        SpecialCarbine = -1063057011, // weapon_specialcarbine
        StickyBomb = 741814745, // weapon_stickybomb
        StunGun = 911657153, // weapon_stungun
        Unarmed = -1569615261, // weapon_unarmed
        VintagePistol = 137902532, // weapon_vintagepistol
    }

    public enum PedHash
    {
        Cop01SMY = 1581098148, // s_m_y_cop_01
        Pilot01SMM = -413447396, // s_m_m_pilot_01
    }

    public enum VehicleHash : uint
    {
        Akuma = 1672195559u, // akuma
        BfInjection = 1126868326u, // bfinjection
        Bison = 4278019151u, // bison
        Burrito = 2948279460u, // burrito
        Burrito3 = 2551651283u, // burrito3
        Bus = 3581397346u, // bus
        FireTruck = 1433415128u, // firetruck
        Futo = 2016857647u, // futo
        JB700 = 1051415893u, // jb700
        Ninef = 1032823388u, // ninef
        Patriot = 3486509883u, // patriot
        Police = 2046537925u, // police
        Police2 = 2667966721u, // police2
        Police3 = 1912215274u, // police3
        Police4 = 2321795001u, // police4
        Sanchez = 788045382u, // sanchez
        Tornado2 = 1531094468u, // tornado2
        Tornado4 = 2261744861u, // tornado4
        TowTruck = 2971866336u, // towtruck
        Trash = 1917016601u, // trash
        Trash2 = 3039269212u, // trash2
        Washington = 1777363799u, // washington
        Lazer = 3013282534u, // lazer
    }
}

namespace GTA
{
    public enum PickupType
    {
        ArmorStandard = 706427399,
        BirdCrap = -1107723743,
        HealthStandard = -36172826,
        WeaponAppPistol = -281398840,
        WeaponCarbineRifle = -176484951,
        WeaponCombatMg = -583755341,
        WeaponCombatPistol = 1871137943,
        WeaponGrenade = -1942050619,
        WeaponHeavySniper = -1872086733,
        WeaponMg = -1977120237,
        WeaponMicroSmg = 497847987,
        WeaponMolotov = 1980599672,
        WeaponsAmmo = 993260429,
    }
}
