/*
 * Five mouse states, with Neutral at 0, which is also the default of an unset field.
 */
namespace GTAV_Zombie.Enums
{
    public enum MouseState
    {
        Neutral,
        Left,
        Right,
        Up,
        Down
    }
}
