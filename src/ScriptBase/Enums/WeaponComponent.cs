/*
 * Enumerates twelve weapon component kinds as ints, numbered implicitly from GreenCamo = 0 to
 * Scope = 11.
 */
namespace ScriptBase.Enums
{
    public enum WeaponComponent : int
    {
        GreenCamo,
        GoldCamo,
        PinkCamo,
        ArmyCamo,
        LSPDCamo,
        OrangeCamo,
        PlatinumCamo,
        Grip,
        Flashlight,
        ExtendedClip,
        Supressor,
        Scope
    }
}
