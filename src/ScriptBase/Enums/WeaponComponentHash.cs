/*
 * Maps named weapon components to fixed 32-bit unsigned values, grouped into general attachments
 * and clips, with None = 0 as the default value.
 */
namespace ScriptBase.Enums
{
    /// <summary>
    /// Backed by uint so that values of 0x80000000 and above, such as 0xc304849a, compile without
    /// an unchecked cast.
    /// </summary>
    public enum WeaponComponentHash : uint
    {
        None = 0,

        //General Components
        PistolFlashlight = 0x359b7aae,
        PistolSupressor = 0xc304849a,
        SmallScope = 0xaa2c45b4,
        MediumScope = 0xa0d89c42,
        MacroScope = 0x9d2fbf29,
        LargeScope = 0xd2443ddc,
        MaxScope = 0xbc54da77,
        AssaultRifleSupressor = 0x837445aa,
        AssaultRifleSupressor2 = 0xa73d4664,
        AssaultRifleFlashlight = 0x7bc4cddc,

        //Clips
        SpecialCarbineClip1 = 0xc6c7e581,
        SpecialCarbineClip2 = 0x7c8bd10e,
        HeavyPistolClip1 = 0x0d4a969a,
        HeavyPistolClip2 = 0x64f9c62b,
        SNSPistolClip1 = 0xf8802ed9,
        SNSPistolClip2 = 0x7b0033b3,
        BullpupRifleClip1 = 0xc5a12f80,
        BullpupRifleClip2 = 0xb3688b0f,
        AssaultRifleGrip = 0xc164f53,

        UnknownSupressor = 0xe608b35e
    }
}
