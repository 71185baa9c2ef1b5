/*
 * Mutable value type pairing a Vector3 position with a float heading.
 */
using GTA.Math;

namespace ScriptBase.Structs
{
    public struct SpawnPoint
    {
        public Vector3 Position;
        public float Heading;
    }
}
