/*
 * Shared enumerations for loot kinds, mouse direction, damage kinds, pickup presentation and
 * landing-gear state.
 */
namespace ScriptBase.Enums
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

    public enum MouseState { Neutral, Left, Right, Up, Down }

    public enum DamageType
    {
        Bullet,
        Fire,
        Explosion,
        Collision,
        Melee,
        Unk,
        Unk1,
        Water
    }

    public enum PickupStyle
    {
        Default,
        Rotate,
        Ambient,
    }

    /// <summary>
    /// Explicit values tie each state to a fixed integer, so casts to and from int keep this
    /// mapping even if members are reordered.
    /// </summary>
    public enum LandingGearState
    {
        Down = 0,
        Closing = 1,
        Opening = 2,
        Up = 3
    }
}
