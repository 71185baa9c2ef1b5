/*
 * Models an airdrop crate. Create spawns it as an ambient pickup with a flashing map blip and adds
 * it to ObjectManager.SpawnedAirdrops, and UpdateStatus, called repeatedly, watches it. When the
 * pickup no longer exists the crate opens and its loot spawns at that spot. From 25 seconds alive
 * a one-second countdown is shown, and at 45 seconds the crate, its loot and its blip are deleted,
 * with 25000 refunded if it was purchased.
 */
using GTA;
using GTA.Math;
using ScriptBase.UIManagement;
using UIText = ScriptBase.UIManagement.UIText;
using System.Collections.Generic;
using GTA.Native;

namespace ScriptBase.GameObjects
{
    public class Airdrop
    {
        Vector3 _position;
        Prop _pickupObject;
        List<Loot> _contents;
        /// <summary>
        /// Milliseconds since Create, taken from Game.GameTime. It is updated at the end of each
        /// UpdateStatus, so each check sees the value from the previous call.
        /// </summary>
        int _aliveTime;
        int _spawnTime;
        bool _pickedUp;
        bool _purchased;
        /// <summary>
        /// Seconds shown in the expiry text. It starts at 20 because the countdown begins at 25000
        /// ms and expiry comes at 45000 ms, 20 seconds later.
        /// </summary>
        int timerCountdown = 20;
        Timer _mTimer;

        public Vector3 Position { get => _position; set => _position = value; }
        public Prop PickupObject { get => _pickupObject; set => _pickupObject = value; }
        public bool PickedUp { get => _pickedUp; set => _pickedUp = value; }
        public bool Purchased { get => _purchased; set => _purchased = value; }

        public Airdrop(List<Loot> contents)
        {
            _contents = contents;
            _position = Vector3.Zero;
            _pickupObject = null;
            _aliveTime = 0;
            _spawnTime = 0;
            _pickedUp = false;
            _purchased = false;
            _mTimer = new Timer();
        }

        public void Create(Vector3 position)
        {
            _spawnTime = Game.GameTime;
            _position = position;
            int pickup = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_VARIABLE");
            Model model = new Model("prop_box_wood05a");
            // The model is requested with a 1000 ms wait before its hash is passed to the pickup
            // native.
            model.Request(1000);
            _pickupObject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, pickup, _position.X, _position.Y, _position.Z,
                0, 0, model.Hash, 1, 1));

            Blip blip = _pickupObject.AddBlip();
            blip.Sprite = (BlipSprite)351;
            blip.IsFlashing = true;

            ObjectManager.SpawnedAirdrops.Add(this);
        }

        private void OpenCrate()
        {
            Vector3 texPos;
            Scripts.GetGroundZfor3DCoord(_position, out texPos);
            foreach (Loot loot in _contents)
            {
                loot.Create(texPos, Vector3.Zero);
            }
            Function.Call((Hash)0xA56F01F3765B93A0, texPos.X, texPos.Y, texPos.Z, 5f, 1, false, false, 0);
        }

        public void UpdateStatus(out bool itemExists)
        {
            if (!_pickedUp)
            {
                // A pickup that no longer exists is treated as collected: the loot spawns once,
                // and _pickedUp then skips all later work.
                if (!_pickupObject.Exists())
                {
                    OpenCrate();
                    _pickedUp = true;
                    itemExists = false;
                    return;
                }
                if (_aliveTime > 25000 && !_mTimer.Enabled)
                {
                    _mTimer.Interval = 1000;
                    _mTimer.Start();
                }
                if (_mTimer.Enabled)
                {
                    // Once Waiter has passed, the timer is reset and the countdown drops by one.
                    if (Game.GameTime > _mTimer.Waiter)
                    {
                        _mTimer.Reset();
                        timerCountdown--;
                    }
                    UIText.Append(string.Format("Airdrop Expires: {0}", timerCountdown.ToString()), "~r~");
                }
                if (_aliveTime > 45000)
                {
                    UIText.Clear();
                    UI.Notify("Airdrop Expired");
                    // The 25000 refund goes to MainPlayer only when Purchased was set by the
                    // caller.
                    if (_purchased)
                    {
                        ScriptBase.CurrentGame.MainPlayer.AddToBalance(25000);
                        UI.Notify(string.Format("Refunded {0}", 25000));
                    }
                    foreach (Loot loot in _contents)
                    {
                        if (loot.PickupObject != null)
                        {
                            loot.PickupObject.MarkAsNoLongerNeeded();
                            loot.PickupObject.Delete();
                        }
                    }
                    _contents.Clear();
                    _pickupObject.CurrentBlip.Remove();
                    _pickupObject.MarkAsNoLongerNeeded();
                    _pickupObject.Delete();
                    _mTimer.Enabled = false;
                    // Counted as picked up, so the expired crate is dropped and never opens.
                    _pickedUp = true;
                    itemExists = false;
                    return;
                }
                _aliveTime = Game.GameTime - _spawnTime;
                itemExists = true;
            }
            else itemExists = false;
        }
    }
}
