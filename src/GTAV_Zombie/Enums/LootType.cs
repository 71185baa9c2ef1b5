/*
 * Names the kinds of loot, from armour and health to ammo variants and specific weapons; values
 * run implicitly from Armour at 0 to MicroSMG at 16.
 */
namespace GTAV_Zombie.Enums
{
    public enum LootType
    {
        Armour,
        APPistol,
        CombatPistol,
        ExplAmmo,
        FireAmmo,
        VanishingAmmo,
        FireworkAmmo,
        Grenade,
        Molotov,
        Health,
        HeavySniper,
        InfiniteAmmo,
        Ammo,
        CarbineRifle,
        MachineGun,
        CombatMachineGun,
        MicroSMG
    }
}
