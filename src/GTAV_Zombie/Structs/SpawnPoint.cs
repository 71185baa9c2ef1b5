/*
 * A spawn location given as a world position plus a float heading.
 */
using GTA.Math;

namespace GTAV_Zombie.Structs
{
    public struct SpawnPoint
    {
        public Vector3 Position;
        public float Heading;
    }
}
