/*
 * Describes a purchasable weapon's hash, price, display name, ammo price and active flag.
 */
using GTA.Native;

namespace ScriptBase.Structs
{
    public struct BuyableWeapon
    {
        public WeaponHash Hash;
        public int Cost;
        public string FriendlyName;
        public int AmmoCost;
        public bool Active;
    }
}
