/*
 * Describes a purchasable weapon: whether it is offered, its weapon and ammo prices, its display
 * name and its game hash.
 */
using GTA.Native;

namespace GTAV_Zombie.Structs
{
    public struct BuyableWeapon
    {
        public bool Active;
        public int AmmoCost;
        public int Cost;
        public string FriendlyName;
        public WeaponHash Hash;
    }
}
