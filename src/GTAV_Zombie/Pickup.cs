/*
 * Wraps a game pickup in an Entity. The constructor builds the native pickup through CreatePickup
 * and passes its handle to the base class, then copies the descriptive fields from the PickupInfo.
 * The Style decides which native create call is used. Think runs an optional callback, and Remove
 * releases and deletes the pickup.
 */
using System;
using GTA;
using GTA.Math;
using GTAV_Zombie.Enums;
using GTA.Native;
using GTAV_Zombie.Structs;

namespace GTAV_Zombie
{
    public class Pickup : Entity
    {
        private string _friendlyName;
        private PickupType _pickupType;
        private PickupStyle _pickupStyle;
        /// <summary>
        /// Optional callback run by Think. UseScript reports whether one was supplied.
        /// </summary>
        private Action _script;
        private int _value;

        public string FriendlyName
        {
            get { return _friendlyName; }
        }
        public bool UseScript
        {
            get { return _script != null; }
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
            // A missing model becomes hash -1, which is passed straight to the native call and
            // skips the model request.
            var model = args.Model != null ? (Model)args.Model : new Model(-1);


            if (model.Hash != -1 && !model.IsLoaded)
            {
                // Requests the model with 1000 as the wait argument, so it is ready before the
                // pickup is created.
                model.Request(1000);
            }

            // Picks the native create call by Style: ambient, normal, or rotated (which also
            // passes Rotation). A style matching none of the three yields handle 0.
            return args.Style == PickupStyle.Ambient ? 
                Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, 0, args.Value, model.Hash, false, true)
                :
            args.Style == PickupStyle.Normal ?
                Function.Call<int>(Hash.CREATE_PICKUP, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, 0, args.Value, true, model.Hash)
                : 
            args.Style == PickupStyle.Rotate ?
                Function.Call<int>(Hash.CREATE_PICKUP_ROTATE, (int)args.Type, args.Position.X, args.Position.Y, args.Position.Z, args.Rotation.X, args.Rotation.Y, args.Rotation.Z, 0, args.Value, 2, true, model.Hash) 
                : 
                0; 
        }

        public void Think()
        {
            if (_script != null)
            {
                _script();
            }
        }

        /// <summary>
        /// Marks the entity as no longer needed before deleting it.
        /// </summary>
        public void Remove()
        {
            MarkAsNoLongerNeeded();
            Delete();
        }
    }
}
