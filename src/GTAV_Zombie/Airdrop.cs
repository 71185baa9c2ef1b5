/*
 * Manages one loot crate dropped into the world. Create spawns an ambient pickup with a flashing
 * parachute blip and registers the drop in GameObjects.SpawnedAirdrops, and UpdateStatus is then
 * polled to track it. Once the pickup no longer exists, the crate opens: its loot spawns at ground
 * level with an explosion. If the crate lasts past 45 seconds it expires instead, deleting its
 * props and refunding a purchased drop. UpdateStatus reports through itemExists whether the drop
 * is still live.
 */
namespace GTAV_Zombie {
    using System;
    using GTA;
    using GTA.Math;
    using GTA.Native;
    using GTAV_Zombie.Enums;
    using System.Collections.Generic;

    public class Airdrop {
        private Vector3 _position;
        private List<Loot> _contents;
        private Prop _pickupObject;
        /// <summary>
        /// Milliseconds since Create. It is refreshed only at the end of a live UpdateStatus call,
        /// so the threshold checks see the value from the previous poll.
        /// </summary>
        private int _aliveTime;
        private int _spawnTime;
        private bool _pickedUp;
        private bool _purchased;
        private Timer _mTimer;

        public Vector3 Position { get { return _position; } set { _position = value; } }
        public Prop PickupObject { get { return _pickupObject; } set { _pickupObject = value; } }
        public bool PickedUp { get { return _pickedUp; } set { _pickedUp = value; } }
        public bool Purchased { get { return _purchased; } set { _purchased = value; } }

        /// <summary>
        /// Seconds shown in the expiry text. It drops by one per timer tick from the 25 s mark, so
        /// it reaches about zero at the 45 s expiry.
        /// </summary>
        int timerCountdown = 20;

        public Airdrop(List<Loot> contents) {
            _contents = contents;
            _position = Vector3.Zero;
            _pickupObject = null;
            _aliveTime = 0;
            _spawnTime = 0;
            _pickedUp = false;
            _purchased = false;
            _mTimer = new Timer();
        }

        public void Create(Vector3 position) {
            // The spawn time is taken first because _aliveTime is measured from it.
            _spawnTime = Game.GameTime;
            _position = position;

            int pickupHash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_VARIABLE");
            Model model = new Model("prop_box_wood05a");
            model.Request(1000);

            // An ambient money pickup drawn with the crate model. Its disappearance is what
            // UpdateStatus treats as the crate being opened.
            _pickupObject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, pickupHash, (_position.X), (_position.Y), (_position.Z), 0, 0, model.Hash, 1, 1));
            Blip parachuteBlip = _pickupObject.AddBlip();
            parachuteBlip.Sprite = BlipSprite.Parachute;
            parachuteBlip.IsFlashing = true;
            GameObjects.SpawnedAirdrops.Add(this);
        }

        private void OpenCrate() {
            Vector3 coords;
            // Loot is placed at ground height under the drop position, not at the stored Z.
            Scripts.GetGroundZfor3DCoord(_position, out coords);
            foreach (var loot in _contents) { loot.Create(coords, Vector3.Zero); }
            Function.Call(Hash.ADD_EXPLOSION, coords.X, coords.Y, coords.Z, 5f, 1, false, false, 0f);
        }

        /// <summary>
        /// Polled while the drop is tracked. Once _pickedUp is set, through opening or expiry,
        /// every later call only returns itemExists = false.
        /// </summary>
        public void UpdateStatus(out bool itemExists) {
            if (!_pickedUp) {
                // The crate opens exactly once, because _pickedUp is set right after.
                if (!_pickupObject.Exists()) {
                    OpenCrate();
                    _pickedUp = true;
                    itemExists = false;
                    return;
                }
                // The Enabled check stops the one-second timer being restarted on every poll after
                // 25000 ms.
                if (_aliveTime > 25000 && !_mTimer.Enabled) {
                    _mTimer.Interval = 1000;// 1000ms = 1 second
                    _mTimer.Start();
                }
                if (_mTimer.Enabled) {
                    // Each time game time passes the timer's Waiter, the timer resets and one
                    // second is taken off. Example: started at 25 s, about 20 ticks happen before
                    // the 45 s expiry.
                    if (Game.GameTime > _mTimer.Waiter) {
                        _mTimer.Reset();
                        timerCountdown--;
                    }
                    UIText.Append(String.Format("Airdrop Expires: {0}", timerCountdown.ToString()), "~r~");
                }
                if (_aliveTime > 45000) {
                    UIText.Clear();
                    UI.Notify("Airdrop Expired");
                    if(_purchased) {
                        // The refund is a fixed 25000, not the cost passed to the purchase menu.
                        CurrentGame.MainPlayer.AddToBalance(25000);
                        UI.Notify($"Refunded {25000}");
                    }
                    // Loot pickups that were already spawned are deleted before the list is
                    // cleared.
                    foreach (var item in this._contents) {
                        if (item.PickupObject != null) {
                            item.PickupObject.MarkAsNoLongerNeeded();
                            item.PickupObject.Delete();
                        }
                    }
                    _contents.Clear();
                    _pickupObject.CurrentBlip.Remove();
                    _pickupObject.MarkAsNoLongerNeeded();
                    _pickupObject.Delete();
                    _mTimer.Enabled = false;
                    _pickedUp = true;
                    itemExists = false;
                    return;
                }
                // This is updated after the checks, so expiry can lag by one poll.
                _aliveTime = Game.GameTime - _spawnTime;
                itemExists = true;
            }
            else itemExists = false;
        }
    }
}
