/*
 * Describes one pickup: its display name, model, type and style, position, rotation, an integer
 * value and an Action to run. Script is null unless it is assigned.
 */
using System;
using GTA;
using GTAV_Zombie.Enums;
using GTA.Math;
using GTA.Native;

namespace GTAV_Zombie.Structs
{
    public struct PickupInfo
    {
        public string FriendlyName;
        public string Model;
        public PickupType Type;
        public PickupStyle Style;
        public Vector3 Position;
        public Vector3 Rotation;
        public Action Script;
        public int Value;
    }
}
