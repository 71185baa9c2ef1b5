/*
 * Weapon categories by implicit position, from Melee at 0 to Unknown at 10.
 */
namespace GTAV_Zombie.Enums
{
    public enum WeaponType
    {
        Melee,
        Throwable,
        Pistol,
        SMG,
        Shotgun,
        MG,
        Sniper,
        Rifle,
        Carbine,
        Special,
        Unknown
    }
}
