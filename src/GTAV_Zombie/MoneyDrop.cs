/*
 * Tracks one cash pickup in the world. The constructor only stores the position and amount. Create
 * spawns the game pickup, drops it to the ground, gives it a dollar blip and adds the drop to
 * GameObjects.SpawnedMoneyDrops. UpdateStatus is then polled each tick. If the pickup has
 * vanished, it credits the amount to the main player and reports itemExists false so the caller
 * can drop the entry; otherwise it pulses a green light over the drop.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace GTAV_Zombie
{
    public class MoneyDrop
    {
        private int amount;
        private Prop pickupobject;
        private Vector3 position;
        private int spawnTime;
        private bool pickedup;
        private bool hasspawned;

        public int Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public Prop PickupObject
        {
            get { return pickupobject; }
            set { pickupobject = value; }
        }

        public Vector3 Position
        {
            get { return position; }
        }

        public int SpawnTime
        {
            get { return spawnTime; }
        }

        public bool PickedUp
        {
            get { return pickedup; }
            set { pickedup = value; }
        }

        public bool HasSpawned
        {
            get { return hasspawned; }
            set { hasspawned = value; }
        }

        /// <summary>
        /// Strength of the pulsing light, starting at 3.0 and moving 0.1 per UpdateStatus call:
        /// about 10 calls to rise to 4, then about 40 to fall to 0 and 40 to climb back, so one
        /// full cycle takes roughly 80 calls.
        /// </summary>
        private float lightIntensity = 3.0f;
        private bool lightFadingIn = true;

        /// <summary>
        /// Nothing is spawned here; Create must run before UpdateStatus does anything beyond
        /// reporting the item as existing.
        /// </summary>
        public MoneyDrop(Vector3 position, int amount)
        {
            this.position = position;
            this.amount = amount;
            pickedup = false;
            hasspawned = false;
        }

        public void Create()
        {
            // Spawn time is taken from game time, not wall-clock time.
            spawnTime = Game.GameTime;

            int hash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_SECURITY_CASE");

            // The two branches differ in one argument only: 0 in online mode, true otherwise.
            if (InitializeScript.onlineMode)
                pickupobject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, hash,
                position.X, position.Y, position.Z, false, amount, 0, 0, true));
            else
                pickupobject = new Prop(Function.Call<int>(Hash.CREATE_AMBIENT_PICKUP, hash,
                position.X, position.Y, position.Z, false, amount, 0, true, true));

            Function.Call(Hash.PLACE_OBJECT_ON_GROUND_PROPERLY, pickupobject.Handle);
            var blip = pickupobject.AddBlip();
            blip.Sprite = BlipSprite.Dollar;
            // The drop adds itself to the shared list, and from then on ZombieGame.UpdateMoneyDrop
            // polls it and ZombieGame.RemoveMoneyDrops deletes its prop.
            GameObjects.SpawnedMoneyDrops.Add(this);
            hasspawned = true;
        }

        public void UpdateStatus(out bool itemExists)
        {
            if (hasspawned)
            {
                if (!pickedup)
                {
                    // A pickup that no longer exists counts as collected. Setting pickedup ensures
                    // the amount is credited only once.
                    if (!pickupobject.Exists())
                    {
                        GTAV_Zombie.CurrentGame.MainPlayer.AddToBalance(amount);
                        pickedup = true;
                        itemExists = false;
                        return;
                    }
                }

                // The intensity bounces between the bounds. From 3.0 it climbs 3.1, 3.2 and so on
                // until it is no longer below 4, then flips and falls in 0.1 steps until it is no
                // longer above 0.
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
                    if (lightIntensity > 0.0)
                    {
                        lightIntensity -= 0.1f;
                    }
                    else
                        lightFadingIn = true;
                }
                // The light is drawn at the stored spawn position, not at the prop's current
                // location.
                Function.Call(Hash.DRAW_LIGHT_WITH_RANGE, position.X, position.Y, position.Z, 0, 255, 0, 2.8f, lightIntensity);
            }
            // This is also reached for a drop whose Create has not run, so an unspawned drop
            // reports as existing.
            itemExists = true;
        }
    }
}
