/*
 * Spawns a pilot in a jet that flies toward an end point, either as a hostile ambient aircraft or
 * as a courier that drops a purchased airdrop crate. The constructor creates the vehicle first,
 * then the pilot, who is seated and given a flight task, and the jet is added to
 * CurrentGame.AmbientJets. After that, the caller must call UpdateStatus once per tick while
 * Exists is true. UpdateStatus uses _tickCount as its clock for raising the gear, timing out the
 * jet and removing it. For couriers, it also uses _mTimer and a one-shot flag to handle the drop.
 */
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using ScriptBase.Enums;
using ScriptBase.GameObjects;

namespace ScriptBase.GameEntities
{
    public class AmbientJet
    {
        private Ped _ped;
        private Vehicle _vehicle;
        private LandingGearState _gearState;
        private bool _isLootCourier;
        private Airdrop _airdrop;
        private Vector3 _startPos;
        private Vector3 _endPos;
        /// <summary>
        /// Counts UpdateStatus calls; it only increases while the pilot is alive and the count is
        /// at most 10000.
        /// </summary>
        private int _tickCount;
        private bool _exists;
        /// <summary>
        /// Sets the delay between the "Airdrop Inbound" notice and the moment the crate is created.
        /// </summary>
        private Timer _mTimer;
        /// <summary>
        /// Makes sure the notice and the timer start happen only on the first tick in range of the
        /// drop point.
        /// </summary>
        private bool notifiedPlayersForDrop = false;

        public Ped Ped {
            get {
                return _ped;
            }
            set {
                _ped = value;
            }
        }

        public Vehicle Vehicle {
            get {
                return _vehicle;
            }
            set {
                _vehicle = value;
            }
        }

        public bool IsLootCourier {
            get { return _isLootCourier; }
        }

        public Airdrop Airdrop {
            get { return _airdrop; }
        }

        public Vector3 StartPos {
            get {
                return _startPos;
            }
            set {
                _startPos = value;
            }
        }

        public Vector3 EndPos {
            get {
                return _endPos;
            }
            set {
                _endPos = value;
            }
        }

        public bool Exists {
            get {
                return _exists;
            }
            set {
                _exists = value;
            }
        }

        public AmbientJet(Vector3 startPos, Vector3 endPos)
        {
            _startPos = startPos;
            _endPos = endPos;
            _vehicle = Scripts.CreateVehicle("LAZER", _startPos);
            // Must follow vehicle creation, because Create seats the pilot into _vehicle.
            _ped = Create(PedHash.Pilot01SMM, _startPos, _endPos);
            _gearState = LandingGearState.Down;
            _mTimer = new Timer();
            _exists = true;
            _tickCount = 0;
            _ped.RelationshipGroup = ScriptBase.AmbientRelationshipGroup;

        }

        /// <summary>
        /// Requests the model, waiting up to 1000 ms. It spawns the ped at startPos, seats it in
        /// the driver seat (-1), and tasks it to fly to 100 units above endPos. It also registers
        /// this jet in CurrentGame.AmbientJets, which happens before the constructor sets the
        /// relationship group.
        /// </summary>
        private Ped Create(PedHash hash, Vector3 startPos, Vector3 endPos) {
            var model = new Model(hash);
            model.Request(1000);
            _ped = Function.Call<Ped>(Hash.CREATE_PED, 26, (int)hash, startPos.X, startPos.Y, startPos.Z, 0, Convert.ToUInt32(InitializeScript.onlineMode), false);
            Function.Call(Hash.SET_PED_INTO_VEHICLE, _ped.Handle, _vehicle.Handle, -1);
            Function.Call<bool>(Hash.TASK_PLANE_MISSION, _ped.Handle, _vehicle.Handle, endPos.X, endPos.Y, endPos.Z + 100.0f, 60.0f, 1, _vehicle.Model.Hash, 786599, 5.0, -1);
            ScriptBase.CurrentGame.AmbientJets.Add(this);
            return _ped;
        }

        /// <summary>
        /// Any state other than Up or Down is treated as Up.
        /// </summary>
        public void SetLandingGear(LandingGearState state)
        {
            if (state == LandingGearState.Up)
            {
                Function.Call(Hash.CONTROL_LANDING_GEAR, _vehicle.Handle, 1);
                _gearState = LandingGearState.Up;
            }
            else
            {
                if (state == LandingGearState.Down)
                {
                    Function.Call(Hash.CONTROL_LANDING_GEAR, _vehicle.Handle, 0);
                    _gearState = LandingGearState.Down;
                }
                else
                {
                    Function.Call(Hash.CONTROL_LANDING_GEAR, _vehicle.Handle, 1);
                    _gearState = LandingGearState.Up;
                }
            }
        }

        /// <summary>
        /// Turns the jet into a courier, so UpdateStatus runs the drop and refund logic and removes
        /// it at tick 3500.
        /// </summary>
        public void SetupAirdropInventory(List<Loot> contents) {
            _airdrop = new Airdrop(contents);
            _isLootCourier = true;
        }

        public void UpdateStatus()
        {
            // The gear is raised once, somewhere in ticks 751 to 799, if it is still down.
            if (_tickCount > 750 && _tickCount < 800)
            {
                if (_gearState == LandingGearState.Down)
                {
                    SetLandingGear(LandingGearState.Up);
                }
            }
            // A courier still present at tick 3500 is always removed here, so only non-courier
            // jets reach 6800 and 7800. At each of those ticks, they are re-tasked to attack the
            // main player.
            if (_tickCount == 3500 || _tickCount == 6800 || _tickCount == 7800)
            {
                if (_isLootCourier)
                {
                    // Only a jet that never dropped its crate failed to reach the player.
                    if (_airdrop.Purchased && _airdrop.PickupObject == null)
                    {
                        ScriptBase.CurrentGame.MainPlayer.AddToBalance(25000);
                        UI.Notify($"Airdrop failed to reach your location\nRefunded {25000}");
                    }
                    this.Vehicle.Delete();
                    this.Vehicle.MarkAsNoLongerNeeded();
                    this.Ped.Delete();
                    this.Ped.MarkAsNoLongerNeeded();
                    _exists = false;
                    return;
                } else
                {
                    _ped.Task.FightAgainst(ScriptBase.CurrentGame.MainPlayer.Ped);
                }
            }
            if (_isLootCourier)
            {
                // Within 350 units of endPos, the first tick shows the notice and starts the timer
                // with interval 5000. A later tick, once GameTime passes the timer's Waiter,
                // performs the drop a single time.
                if ((_ped.Position.DistanceTo(_endPos) < 350.0f))
                {
                    if (!notifiedPlayersForDrop) {
                        UI.Notify("Airdrop Inbound");
                        notifiedPlayersForDrop = true;
                        _mTimer.Interval = 5000;
                        _mTimer.Start();
                    }
                    else if (_mTimer.Enabled && Game.GameTime > _mTimer.Waiter) {
                        OutputArgument outGround = new OutputArgument();

                        // The ground height below the pilot puts the flare on the ground, while
                        // the crate is created at the pilot's airborne position.
                        Function.Call(Hash.GET_GROUND_Z_FOR_3D_COORD, _ped.Position.X,
                                           _ped.Position.Y,
                                           _ped.Position.Z,
                                           outGround);
                        World.AddExplosion(new Vector3(_ped.Position.X, _ped.Position.Y, outGround.GetResult<float>()), ExplosionType.Flare, 100, 0);
                        _airdrop.Create(_ped.Position);
                        // Disabling the timer stops the drop branch from running again.
                        _mTimer.Enabled = false;
                    }
                    else if (_ped.IsDead) {
                        if (_airdrop.Purchased && _airdrop.PickupObject == null) {
                            Player ply = ScriptBase.CurrentGame.Players.Find(item => item.Ped == Game.Player.Character);
                            ply.AddToBalance(25000);
                            UI.Notify($"Airdrop failed to reach your location\nRefunded {25000}");
                        }
                        this.Vehicle.Delete();
                        this.Vehicle.MarkAsNoLongerNeeded();
                        this.Ped.Delete();
                        this.Ped.MarkAsNoLongerNeeded();
                        _exists = false;
                        return;
                    }
                }
            }

            // Final removal happens when the pilot is dead or when more than 10000 ticks have
            // passed. A refund is given only for a death, not for a timeout.
            if (_ped.IsDead || _tickCount > 10000) {
                if (_ped.IsDead && _isLootCourier && _airdrop.Purchased && _airdrop.PickupObject == null) {
                    ScriptBase.CurrentGame.MainPlayer.AddToBalance(25000);
                    UI.Notify($"Airdrop failed to reach your location\nRefunded {25000}");
                }
                this.Vehicle.Delete();
                this.Vehicle.MarkAsNoLongerNeeded();
                this.Ped.Delete();
                this.Ped.MarkAsNoLongerNeeded();
                _exists = false;

            } else {
                _exists = true;
                this._tickCount++;
            }
        }
    }
}
