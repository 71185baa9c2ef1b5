/*
 * Names damage categories by position, so Bullet is 0 and Water is 7.
 */
namespace GTAV_Zombie.Enums
{
    public enum DamageType
    {
        Bullet, Fire, Explosion, Collision, Melee, Unk, Unk1, Water
    }
}
