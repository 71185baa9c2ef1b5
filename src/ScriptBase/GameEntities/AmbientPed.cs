/*
 * Spawns a vehicle on a road with an armed driver who drives it from a start point toward an end
 * point. When that driver is later on foot while zombies remain, it sends them to fight, get back
 * in and return to the start. The constructor snaps both points to the nearest vehicle nodes and
 * creates the vehicle first, because Create reads _vehicle. Create also registers the instance in
 * ScriptBase.CurrentGame.AmbientPeds. UpdateStatus is meant to be called repeatedly and only
 * queues a new task sequence when the ped is running none.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using ScriptBase.Enums;
using ScriptBase.Structs;
using System;
using System.Collections.Generic;

namespace ScriptBase.GameEntities
{
    public class AmbientPed
    {
        Ped _ped;
        Vehicle _vehicle;
        Vector3 _startPos;
        Vector3 _endPos;
        int _tickCount;
        bool _exists;
        Timer _mTimer;

        public Ped Ped { get => _ped; set => _ped = value; }
        public Vehicle Vehicle { get => _vehicle; set => _vehicle = value; }
        public Vector3 StartPos { get => _startPos; set => _startPos = value; }
        public Vector3 EndPos { get => _endPos; set => _endPos = value; }
        public bool Exists { get => _exists; set => _exists = value; }

        public AmbientPed(VehicleHash vehicleHash, PedHash pedHash, Vector3 startPos, Vector3 endPos)
        {
            Tuple<Vector3, float> startNode = Scripts.GetClosestVehicleNode(startPos);
            Tuple<Vector3, float> endNode = Scripts.GetClosestVehicleNode(endPos);
            // The node's heading (Item2) lines the vehicle up with the road.
            _vehicle = Scripts.CreateVehicle(vehicleHash, startNode.Item1, startNode.Item2, true);
            _startPos = startNode.Item1;
            _endPos = endNode.Item1;
            _ped = Create(pedHash, _startPos, _endPos);
            _mTimer = new Timer();
            _exists = true;
            _tickCount = 0;
            _ped.RelationshipGroup = ScriptBase.AmbientRelationshipGroup;
        }
        private unsafe Ped Create(PedHash hash, Vector3 startPos, Vector3 endPos)
        {
            Model mdlPed = new Model(hash);
            mdlPed.Request(1000);
            Ped ped; TaskSequence taskSequence;
            // A fire truck also gets three passengers in seats 0 to 2; only the driver created
            // below in seat -1 is kept as _ped.
            if (_vehicle.Model == VehicleHash.FireTruck)
            {
                for (int index = 0; index < 3; index++)
                {
                    Function.Call(Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 27, (int)hash, index, (float)Convert.ToUInt32(InitializeScript.onlineMode), 0);
                }
            }
            ped = new Ped(Function.Call<int>(Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 6, (int)hash, -1, (float)Convert.ToUInt32(InitializeScript.onlineMode), 0));
            mdlPed.MarkAsNoLongerNeeded();
            ped.Weapons.Give((Utils.GetRandomItem(new List<WeaponHash>() { WeaponHash.SpecialCarbine, WeaponHash.APPistol, WeaponHash.Pistol})), 20, true, true);
            taskSequence = new TaskSequence();
            // Passing 0 as the ped adds this drive task to the open sequence instead of running it
            // at once.
            Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, endPos.X, endPos.Y, endPos.Z, 20d, 786469, 10d);
            // Unlike the call above, this targets the ped handle directly, not the sequence.
            Function.Call(Hash.SET_DRIVE_TASK_DRIVING_STYLE, ped.Handle, 256);
            taskSequence.Close();
            ped.Task.PerformSequence(taskSequence);
            int sequence = taskSequence.Handle;
            // Releases the sequence handle after it has been assigned; the ped keeps running the
            // sequence.
            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &sequence);
            ScriptBase.CurrentGame.AmbientPeds.Add(this);
            return ped;
        }
        public  unsafe void UpdateStatus()
        {
            // GET_SEQUENCE_PROGRESS returns -1 when no sequence is running. So only a ped that is
            // out of the vehicle and has no sequence is re-tasked, and only while zombies are
            // alive.
            if (!_ped.IsInVehicle() && ScriptBase.CurrentGame.ZombiesAlive.Count > 0 && ((_ped.IsIdle)|(!_ped.IsInCombat)) && Function.Call<int>(Hash.GET_SEQUENCE_PROGRESS, _ped.Handle) == -1)
            {
                TaskSequence taskSequence = new TaskSequence();
                taskSequence.AddTask.FightAgainstHatedTargets(1000f, 60000);
                taskSequence.AddTask.EnterVehicle(_vehicle, VehicleSeat.Driver);
                // Added to the open sequence after EnterVehicle and before fleeing; it drives back
                // to the snapped start node.
                Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, _startPos.X, _startPos.Y, _startPos.Z, 20d, 786469, 10d);
                taskSequence.AddTask.ReactAndFlee(_ped);
                taskSequence.Close();
                _ped.Task.PerformSequence(taskSequence);
                int sequence = taskSequence.Handle;
                Function.Call(Hash.CLEAR_SEQUENCE_TASK, &sequence);
            }
            // Set on every call whatever the ped's state; _tickCount counts calls.
            _exists = true;
            _tickCount++;
        }
    }
}
