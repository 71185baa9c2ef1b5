/*
 * Three pickup styles; Default is 0, so it is what an unset PickupInfo.Style holds.
 */
namespace GTAV_Zombie.Enums
{
    public enum PickupStyle
    {
        Default, Rotate, Ambient
    }
}
