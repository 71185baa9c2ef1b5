/*
 * Pairs an animation dictionary name with the name of an animation in it.
 */
namespace GTAV_Zombie.Structs
{
    public struct AnimationArgs
    {
        public string animDict;
        public string animName;
    }
}
