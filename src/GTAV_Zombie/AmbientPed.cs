/*
 * Models one armed survivor who drives from a start road node to an end node and, once on foot
 * while zombies are alive, fights them, re-enters the vehicle and drives back. The constructor
 * snaps both points to the nearest vehicle nodes and creates the vehicle before calling Create,
 * which seats the ped in it and registers the instance in CurrentGame.AmbientPeds. UpdateStatus
 * re-tasks the ped only while the return condition holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GTA;
using GTA.Math;
using GTA.Native;

namespace GTAV_Zombie
{
     public class AmbientPed
    {
        private Ped _ped;
        private Vehicle _vehicle;
        private Vector3 _startPos;
        private Vector3 _endPos;
        private int _tickCount;
        private bool _exists;
        private Timer _mTimer;

        public Ped Ped
        {
            get
            {
                return _ped;
            }

            set
            {
                _ped = value;
            }
        }

        public Vehicle Vehicle
        {
            get
            {
                return _vehicle;
            }

            set
            {
                _vehicle = value;
            }
        }

        public Vector3 StartPos
        {
            get
            {
                return _startPos;
            }

            set
            {
                _startPos = value;
            }
        }

        public Vector3 EndPos
        {
            get
            {
                return _endPos;
            }

            set
            {
                _endPos = value;
            }
        }

        public bool Exists
        {
            get
            {
                return _exists;
            }

            set
            {
                _exists = value;
            }
        }

        public AmbientPed(VehicleHash vehicleHash, PedHash pedHash, Vector3 startPos, Vector3 endPos)
        {
            Tuple<Vector3, float> startNode = Scripts.GetClosestVehicleNode(startPos);
            Tuple<Vector3, float> endNode = Scripts.GetClosestVehicleNode(endPos);
            _vehicle = Scripts.CreateVehicle(vehicleHash, startNode.Item1, startNode.Item2, true);
            _startPos = startNode.Item1;
            _endPos = endNode.Item1;
            // Create reads _vehicle, so this call must follow vehicle creation; the instance is
            // added to AmbientPeds inside Create, before Ped is set here.
            _ped = Create(pedHash, _startPos, _endPos);
            _mTimer = new Timer();
            _exists = true;
            _tickCount = 0;
            _ped.RelationshipGroup = GTAV_Zombie.AmbientRelationshipGroup;
        }

        private unsafe Ped Create(PedHash hash, Vector3 startPos, Vector3 endPos)
        {
            Model model = new Model(hash);
            model.Request(1000);

            Ped ped;
            // A fire truck also gets three passengers in seats 0 to 2, created like the driver but
            // neither kept nor armed.
            if (_vehicle.Model == VehicleHash.FireTruck)
            {
                for (int i = 0; i < 3; i++)
                {
                    Function.Call(GTA.Native.Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 27, (int)hash, i , Convert.ToUInt32(InitializeScript.onlineMode), 0);
                }
            }
            ped = new Ped(Function.Call<int>(GTA.Native.Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 6, (int)hash, -1, Convert.ToUInt32(InitializeScript.onlineMode), 0));
            ped.Weapons.Give(Utils.GetRandomItem(new List<WeaponHash>() { WeaponHash.SpecialCarbine, WeaponHash.APPistol, WeaponHash.Pistol }), 20, true, true);
            TaskSequence sequence = new TaskSequence();
            // Natives given ped 0 while the sequence is open are recorded into it rather than run,
            // so the drive to the end node becomes the sequence's first step.
            Function.Call(GTA.Native.Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, endPos.X, endPos.Y, endPos.Z, 20d, 786469, 10d);
            Function.Call( (GTA.Native.Hash)0xD3DBCE61A490BE02  ,0, _vehicle.Handle, 256  );
            sequence.Close();
            ped.Task.PerformSequence(sequence);
            var handle = sequence.Handle;
            // Releases the sequence handle once it has been handed to the ped; the native takes
            // the handle by address, which is why the method is unsafe.
            Function.Call(GTA.Native.Hash.CLEAR_SEQUENCE_TASK, &handle);
            GTAV_Zombie.CurrentGame.AmbientPeds.Add(this);
            return ped;
        }

        public unsafe void UpdateStatus()
        {
            // The | operator binds tighter than &&, so this reads: not in a vehicle, and at least
            // one zombie alive, and either idle or not in combat, and not already running a
            // sequence; both sides of the | are always evaluated.
            if (!_ped.IsInVehicle() && GTAV_Zombie.CurrentGame.ZombiesAlive.Count > 0 && _ped.IsIdle | ! _ped.IsInCombat
                && Function.Call<int>(GTA.Native.Hash.GET_SEQUENCE_PROGRESS, _ped.Handle) == -1)
            {   
                TaskSequence sequence = new TaskSequence();
                // Steps run in order: fight hated targets (radius 1000, up to 60000 ms), re-enter
                // as driver, drive back to the start node, then react and flee.
                sequence.AddTask.FightAgainstHatedTargets(1000f, 60000);
                sequence.AddTask.EnterVehicle(_vehicle, VehicleSeat.Driver);
                Function.Call(GTA.Native.Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, _startPos.X, _startPos.Y, _startPos.Z, 20d, 786469, 10d);
                sequence.AddTask.ReactAndFlee(_ped);
                sequence.Close();
                _ped.Task.PerformSequence(sequence);
                var handle = sequence.Handle;
                Function.Call(GTA.Native.Hash.CLEAR_SEQUENCE_TASK, &handle);
            }
            _exists = true;
            _tickCount += 1;
        }
    }
}
