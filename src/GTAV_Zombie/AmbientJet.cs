/*
 * Spawns a LAZER jet with a pilot at a start point and tasks it to fly to a point 100 units above
 * an end point. UpdateStatus runs its life through a tick counter that goes up by one on each call
 * the jet survives. A plain jet raises its gear early and is told to fight the main player at set
 * ticks. After SetupAirdropInventory, it instead carries an airdrop that it drops near the end
 * point. Death, tick limits and delivery checkpoints delete both entities and clear Exists,
 * refunding 25000 for a bought airdrop that never spawned.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using GTAV_Zombie.Enums;

namespace GTAV_Zombie
{
    public class AmbientJet
    {
        private Ped _ped;
        private Vehicle _vehicle;
        private LandingGearState _gearState;
        private bool _isLootCourier;
        /// <summary>
        /// Set on the first update within 350 units of the end point, so the inbound notice and the
        /// drop timer start only once.
        /// </summary>
        private bool notifiedPlayersForDrop = false;
        private Airdrop _airdrop;
        private Vector3 _startPos;
        private Vector3 _endPos;
        private int _tickCount;
        private bool _exists;
        /// <summary>
        /// Delays the drop after the inbound notice, and is disabled once the airdrop is created so
        /// the drop happens only once.
        /// </summary>
        private Timer _mTimer;

        public Ped Ped { get => _ped; set => _ped = value; }
        public Vehicle Vehicle { get => _vehicle; set => _vehicle = value; }
        public bool IsLootCourier { get => _isLootCourier; }
        public Airdrop Airdrop { get => _airdrop; }
        public Vector3 StartPos { get => _startPos; set => _startPos = value; }
        public Vector3 EndPos { get => _endPos; set => _endPos = value; }
        public bool Exists { get => _exists; set => _exists = value; }

        public AmbientJet(Vector3 startPos, Vector3 endPos)
        {
            _startPos = startPos;
            _endPos = endPos;

            // The vehicle has to exist before Create runs, because Create seats the pilot into
            // _vehicle.
            _vehicle = Scripts.CreateVehicle("LAZER", this._startPos);
            _ped = Create(PedHash.Pilot01SMY, _startPos, _endPos);

            _gearState = LandingGearState.Down;
            _mTimer = new Timer();
            _exists = true;
            _tickCount = 0;

            _ped.RelationshipGroup = GTAV_Zombie.AmbientRelationshipGroup;
        }

        private Ped Create(PedHash hash, Vector3 startPos, Vector3 endPos)
        {
            Model tempModel = new Model(hash);
            tempModel.Request(1000);

            this._ped = Function.Call<Ped>(Hash.CREATE_PED, 26, (int)hash, startPos.X, startPos.Y, startPos.Z,
            0, (float)Convert.ToUInt32(InitializeScript.onlineMode), 0);
            // Seat -1 is the driver seat, so the pilot is the one flying the jet.
            Function.Call(Hash.SET_PED_INTO_VEHICLE, this._ped.Handle, this._vehicle.Handle, -1);
            Function.Call<bool>(Hash.TASK_VEHICLE_DRIVE_TO_COORD, this._ped.Handle, this._vehicle.Handle, endPos.X, endPos.Y, endPos.Z + 100f, 60f, 1,
                this._vehicle.Model.Hash, 786599, 5d, -1);

            // Registers the jet in the current game's list while it is still being constructed.
            GTAV_Zombie.CurrentGame.AmbientJets.Add(this);

            return _ped;
        }

        /// <summary>
        /// Any state other than Up or Down also retracts the gear.
        /// </summary>
        public void SetLandingGear(LandingGearState state)
        {
            if (state == LandingGearState.Up)
            {
                Function.Call(Hash.CONTROL_LANDING_GEAR, this._vehicle.Handle, 1);
                this._gearState = LandingGearState.Up;
            }

            else if (state == LandingGearState.Down)
            {
                Function.Call(Hash.CONTROL_LANDING_GEAR, this._vehicle.Handle, 0);
                this._gearState = LandingGearState.Down;
            }

            else
            {
                //Panic
                Function.Call(Hash.CONTROL_LANDING_GEAR, this._vehicle.Handle, 1);
                this._gearState = LandingGearState.Up;
            }
        }

        /// <summary>
        /// _airdrop stays null until this is called, and UpdateStatus reads it only on the courier
        /// paths that this flag turns on.
        /// </summary>
        public void SetupAirdropInventory(List<Loot> contents)
        {
            //Set Up the Aidrop Airdrop
            _airdrop = new Airdrop(contents);
            _isLootCourier = true;
        }


        public void UpdateStatus()
        {
            //Fighter Jet Ped
            //Rise
            if (_tickCount > 750 && _tickCount < 800)
            {
                // The gear goes up on the first tick from 751 to 799 while it is still down; later
                // ticks in that window see Up and do nothing.
                if (_gearState == LandingGearState.Down)
                {
                    SetLandingGear(LandingGearState.Up);
                }
            }

            //Approach Point / Deliver Cargo
            else if (_tickCount == 3500 || _tickCount == 6800 || _tickCount == 7800)
            {
                //Fight Player
                if (!_isLootCourier)
                {
                    // The fight task is given again at each of ticks 3500, 6800 and 7800 for a jet
                    // that is not a courier.
                    _ped.Task.FightAgainst(GTAV_Zombie.CurrentGame.MainPlayer.Ped);
                }
                else
                {
                    //Deliver Cargo
                    if (_airdrop.Purchased && _airdrop.PickupObject == null)
                    {
                        // A courier still flying at tick 3500 is removed here, with a refund only
                        // when its airdrop was bought and the pickup object was never created.
                        GTAV_Zombie.CurrentGame.MainPlayer.AddToBalance(25000);
                        UI.Notify("Airdrop failed to reach your location\nRefunded " + 25000);
                    }
                    this.Vehicle.Delete();
                    this.Vehicle.MarkAsNoLongerNeeded();
                    this.Ped.Delete();
                    this.Ped.MarkAsNoLongerNeeded();

                    _exists = false;
                    // Returning skips both the tick increment and the removal checks further down.
                    return;
                }

            }

            if (_isLootCourier)
            {
                if (this.Ped.Position.DistanceTo(_endPos) < 350)
                {
                    if (!notifiedPlayersForDrop)
                    {
                        UI.Notify("Airdrop Inbound");
                        notifiedPlayersForDrop = true;
                        // The drop waits on this timer, and each later call within range checks
                        // whether GameTime has passed its Waiter.
                        _mTimer.Interval = 5000;
                        _mTimer.Start();
                    }

                    else
                    {
                        if (_mTimer.Enabled == true && Game.GameTime > _mTimer.Waiter)
                        {
                            OutputArgument outArgument = new OutputArgument();
                            // The ground height under the jet puts the flare on the ground rather
                            // than at flight altitude, while the airdrop itself is created at the
                            // jet's position.
                            Function.Call(Hash.GET_GROUND_Z_FOR_3D_COORD, this._ped.Position.X, this._ped.Position.Y, this._ped.Position.Z, outArgument);
                            float newZ = outArgument.GetResult<float>();

                            World.AddExplosion(new Vector3(this._ped.Position.X, this._ped.Position.Y, newZ), ExplosionType.Flare, 100, 0);
                            _airdrop.Create(this._ped.Position);
                            _mTimer.Enabled = false;
                        }

                        //Jet is Dead, Drop Prematurely
                        else if (this.Ped.IsDead)
                        {
                            // This branch is reached only after the inbound notice while the drop
                            // is still pending; here the refund goes to the player whose ped is
                            // the local character, not to MainPlayer.
                            if (_airdrop.Purchased && _airdrop.PickupObject == null)
                            {
                                Player player = GTAV_Zombie.CurrentGame.Players.Find(item => item.Ped == Game.Player.Character);
                                player.AddToBalance(25000);
                                UI.Notify("Airdrop failed to reach your location\nRefunded " + 25000);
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
                
            }

            // Handles every other removal: death at any point, or more than 10000 ticks of flight.
            if (this.Ped.IsDead || _tickCount > 10000)
            {
                // A timeout alone gives no refund; only a dead courier whose bought airdrop never
                // spawned is refunded.
                if (this.Ped.IsDead && _isLootCourier && _airdrop.Purchased && _airdrop.PickupObject == null)
                {
                    GTAV_Zombie.CurrentGame.MainPlayer.AddToBalance(25000);
                    UI.Notify("Airdrop failed to reach your location\nRefunded " + 25000);
                }
                this.Vehicle.Delete();
                this.Vehicle.MarkAsNoLongerNeeded();
                this.Ped.Delete();
                this.Ped.MarkAsNoLongerNeeded();

                _exists = false;
            }

            else
            {
                // Each surviving call sets Exists again and counts one tick, so the tick
                // thresholds above are counts of calls.
                _exists = true;
                _tickCount++;
            }
            



        }
    }
}
