/*
 * Holds a pickup's name, model, type, style, placement and value, plus an Action delegate that
 * stays null unless set.
 */
using System;
using GTA.Math;
using ScriptBase.Enums;

namespace ScriptBase.Structs
{
    public struct PickupInfo
    {
        public string FriendlyName;
        public string Model;
        public GTA.PickupType Type;
        public PickupStyle Style;
        public Vector3 Position;
        public Vector3 Rotation;
        public Action Script;
        public int Value;
    }
}
