/*
 * Wraps a game pickup as an Entity. The static CreatePickup runs before the base constructor to
 * spawn the native pickup and supply its handle, and the other PickupInfo fields are copied
 * afterward. Think runs an optional per-tick script, and Remove releases and deletes the pickup.
 */
using GTA;
using GTA.Native;
using ScriptBase.Enums;
using ScriptBase.Structs;
using System;

namespace ScriptBase.Pickups
{
    public class Pickup : Entity
    {
        string _friendlyName;
        PickupType _pickupType;
        PickupStyle _pickupStyle;
        Action _script;
        int _value;
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
        }

        public bool UseScript
        {
            get
            {
                return _script != null;
            }
        }
        public Pickup(PickupInfo args) : base(CreatePickup(args))
        {
            _friendlyName = args.FriendlyName;
            _pickupType = args.Type;
            _pickupStyle = args.Style;
            _script = args.Script;
            _value = args.Value;
        }
        public static int CreatePickup(PickupInfo args)
        {
            // Without a model, -1 stands for no custom model and skips the request.
            Model model = args.Model != null ? new Model(args.Model) : new Model(-1);
            if (model.Hash != -1 && !model.IsLoaded)
            {
                model.Request(1000);
            }
            // Style picks the native: ambient, default or rotating; any other style yields handle
            // 0.
            return args.Style == PickupStyle.Ambient ? Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, 0, args.Value, model.Hash, false, true) :
                                     (args.Style == PickupStyle.Default ? Function.Call<int>(Hash.CREATE_PICKUP, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, 0, args.Value, true, model.Hash) :
                                     (args.Style == PickupStyle.Rotate ? Function.Call<int>(Hash.CREATE_PICKUP_ROTATE, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, args.Rotation.X, args.Rotation.Y, args.Rotation.Z, 0, args.Value, 2, true, model.Hash) : 0));
        }
        /// <summary>
        /// Does nothing when no script was supplied, matching UseScript.
        /// </summary>
        public void Think()
        {
            if (_script!=null)
            _script();
        }
        public void Remove()
        {
            MarkAsNoLongerNeeded();
            Delete();
        }
    }
}
