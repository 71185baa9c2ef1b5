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

        public AmbientPed(VehicleHash _vehicleHash, PedHash _pedHash, Vector3 StartPos, Vector3 EndPos)
        {
            Tuple<Vector3, float> _startPos = Scripts.GetClosestVehicleNode(StartPos);
            Tuple<Vector3, float> _endPos = Scripts.GetClosestVehicleNode(EndPos);
            _vehicle = Scripts.CreateVehicle(_vehicleHash, _startPos.Item1, _startPos.Item2, true);
            this._startPos = _startPos.Item1;
            this._endPos = _endPos.Item1;
            _ped = Create(_pedHash, this._startPos, this._endPos);
            _mTimer = new Timer();
            _exists = true;
            _tickCount = 0;
            _ped.RelationshipGroup = ScriptBase.AmbientRelationshipGroup;
        }
        private unsafe Ped Create(PedHash hash, Vector3 _startPos, Vector3 _endPos)
        {
            Model mdlPed = new Model(hash);
            mdlPed.Request(1000);
            Ped Ped; TaskSequence _taskSeqence;
            if (_vehicle.Model == VehicleHash.FireTruck)
            {
                for (int index = 0; index < 3; index++)
                {
                    Function.Call(Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 27, (int)hash, index, (float)Convert.ToUInt32(InitializeScript.onlineMode), 0);
                }
            }
            Ped = new Ped(Function.Call<int>(Hash.CREATE_PED_INSIDE_VEHICLE, _vehicle.Handle, 6, (int)hash, -1, (float)Convert.ToUInt32(InitializeScript.onlineMode), 0));
            mdlPed.MarkAsNoLongerNeeded();
            Ped.Weapons.Give((Utils.GetRandomItem(new List<WeaponHash>() { WeaponHash.SpecialCarbine, WeaponHash.APPistol, WeaponHash.Pistol})), 20, true, true);
            _taskSeqence = new TaskSequence();
            Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, _endPos.X, _endPos.Y, _endPos.Z, 20d, 786469, 10d);
            Function.Call(Hash.SET_DRIVE_TASK_DRIVING_STYLE, Ped.Handle, 256);
            _taskSeqence.Close();
            Ped.Task.PerformSequence(_taskSeqence);
            int _tmpTask = _taskSeqence.Handle;
            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &_tmpTask);
            ScriptBase.CurrentGame.AmbientPeds.Add(this);
            return Ped;
        }
        public  unsafe void UpdateStatus()
        {
            if (!_ped.IsInVehicle() && ScriptBase.CurrentGame.ZombiesAlive.Count > 0 && ((_ped.IsIdle)|(!(bool)_ped.IsInCombat)) && Function.Call<int>(Hash.GET_SEQUENCE_PROGRESS, _ped.Handle) == -1)
            {
                TaskSequence _mTaskSequence = new TaskSequence();
                _mTaskSequence.AddTask.FightAgainstHatedTargets(1000f, 60000);
                _mTaskSequence.AddTask.EnterVehicle(_vehicle, VehicleSeat.Driver);
                Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, 0, _vehicle.Handle, _startPos.X, _startPos.Y, _startPos.Z, 20d, 786469, 10d);
                _mTaskSequence.AddTask.ReactAndFlee(_ped);
                _mTaskSequence.Close();
                _ped.Task.PerformSequence(_mTaskSequence);
                int _tmpTask = _mTaskSequence.Handle;
                Function.Call(Hash.CLEAR_SEQUENCE_TASK, &_tmpTask);
            }
            _exists = true;
            _tickCount++;
        }
    }
}
