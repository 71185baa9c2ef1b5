/*
 * Places a money case pickup worth a set amount and credits the player once the case disappears
 * from the world. Create must run before UpdateStatus: it spawns the pickup, adds a map blip,
 * registers the drop in ObjectManager.SpawnedMoneyDrops and sets HasSpawned. UpdateStatus is then
 * called repeatedly; it detects collection and draws a pulsing green light at the spot.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using ScriptBase.UIManagement;

namespace ScriptBase.GameObjects
{
    using GTA;
    public class MoneyDrop
    {
        private int amount;
        private GTA.Prop pickupobject;
        private Vector3 position;
        private int spawnTime;
        private bool pickedup;

        private bool hasspawned;

        public int Amount
        {
            get
            {
                return amount;
            }

            set
            {
                amount = value;
            }
        }

        public Prop PickupObject
        {
            get
            {
                return pickupobject;
            }

            set
            {
                pickupobject = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                return position;
            }
        }

        public int SpawnTime
        {
            get
            {
                return spawnTime;
            }
        }

        public bool PickedUp
        {
            get
            {
                return pickedup;
            }

            set
            {
                pickedup = value;
            }
        }

        public bool HasSpawned
        {
            get
            {
                return hasspawned;
            }

            set
            {
                hasspawned = value;
            }
        }

        public MoneyDrop(Vector3 position, int amount)
        {
            this.position = position;
            this.amount = amount;
            this.pickedup = false;
            this.hasspawned = false;
        }
        /// <summary>
        /// Starts at 3 and moves by 0.1 per UpdateStatus call, turning around near 4 and 0.
        /// </summary>
        private float lightIntensity = 3;
        private bool lightFadingIn = true;

        public void Create()
        {
            // Recorded at creation, not at construction, so SpawnTime stays 0 until Create runs.
            spawnTime = Game.GameTime;
            int mod = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_SECURITY_CASE");
            // The two calls differ only in the second-to-last argument of CREATE_AMBIENT_PICKUP,
            // chosen by InitializeScript.onlineMode.
            if (InitializeScript.onlineMode == true)
                this.pickupobject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, mod, position.X, position.Y, position.Z, 0, amount, 0, 0, 1));
            else
                this.pickupobject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, mod, position.X, position.Y, position.Z, 0, amount, 0, 1, 1));
            Function.Call(Hash.SET_PICKUP_OBJECT_COLLECTABLE_IN_SHOP, pickupobject.Handle);
            var blip = pickupobject.AddBlip();
            blip.Sprite = (BlipSprite)108;
            ObjectManager.SpawnedMoneyDrops.Add(this);
            // Set last, so UpdateStatus does nothing but report itemExists true until the pickup,
            // blip and registration above are all in place.
            this.hasspawned = true;
        }

        public void UpdateStatus(out bool itemExists)
        {
            if (hasspawned)
            { 
                // A vanished pickup object counts as collected: the amount is credited once,
                // PickedUp stops a second credit, and itemExists false tells the caller the drop
                // is gone.
                if (!pickedup)
                {
                    if (pickupobject.Exists() == false)
                    {
                        ScriptBase.CurrentGame.MainPlayer.AddToBalance(amount);
                        pickedup = true;
                        itemExists = false;
                        return;
                    }
                }
                // Pulses the glow: from 3 it rises by 0.1 per call, taking about ten calls to
                // reach 4, then falls for about forty calls to reach 0 and turns around.
                if (lightFadingIn)
                {
                    if (lightIntensity < 4)
                    {
                        lightIntensity += 0.1f;
                    }
                    else
                        lightFadingIn = false;
                }
                else
                {
                    if (lightIntensity > 0)
                    {
                        lightIntensity -= 0.1f;
                    }
                    else
                        lightFadingIn = true;
                }
                Function.Call(Hash.DRAW_LIGHT_WITH_RANGE, position.X, position.Y, position.Z, 0, 255, 0, 2.8f, lightIntensity);
            }

            // Also reached before Create has run, so an unspawned drop reports itemExists true
            // without drawing anything.
            itemExists = true;
        }
    }
}
