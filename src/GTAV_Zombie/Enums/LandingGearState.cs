/*
 * Landing gear states with explicit values 0 to 3, so a numeric state casts straight to its name.
 */
namespace GTAV_Zombie.Enums
{
    public enum LandingGearState
    {
        Down = 0,
        Closing = 1, 
        Opening = 2,
        Up = 3
    }
}
