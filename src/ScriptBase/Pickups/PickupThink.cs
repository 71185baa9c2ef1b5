/*
 * Parameterless ammo effects whose shape matches the Action a pickup can run each tick. Most cast
 * a ray 500 units from the gameplay camera along its facing and act at the hit point while the
 * player is shooting. InfiniteAmmo instead refills the current weapon's clip. The asset loaders
 * block the script with Script.Wait(0) until the asset is ready.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using ScriptBase.GameEntities;
using System.Linq;

namespace ScriptBase.Pickups
{
    public static class PickupThink
    {
        public static void FireworkAmmo()
        {
            // Offset relative to the player entity, turned below into a world-space origin for the
            // extra shots.
            Vector3 offset;
            offset.X = 0.0226f;
            offset.Y = 2.6707f;
            offset.Z = 0.5711f;
            if (Game.Player.Character.IsShooting)
            {
                Vector3 origin;
                // The direction comes from the camera rotation, so shots aim where the crosshair
                // points, up to 500 units away.
                RaycastResult castResult = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + Utils.RotationToDirection(GameplayCamera.Rotation) * 500f, IntersectOptions.Everything);
                if (castResult.DitHitAnything)
                {
                    origin = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Game.Player.Character.Handle, offset.X, offset.Y, offset.Z);
                    if (Game.Player.Character.IsShooting)
                    {
                        if (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, 2138347493))
                        {
                            // Requests the weapon asset and waits frame by frame until it loads
                            // before shooting with it.
                            Function.Call(Hash.REQUEST_WEAPON_ASSET, 2138347493);
                            while (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, 2138347493)) Script.Wait(0);
                        }
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X, origin.Y, origin.Z, castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z, (15), 1, 2138347493, Game.Player.Character.Handle, 1, 1, (float)3.2128369E+09);
                        // The side shots shift the origin 0.2 units along world X, not along the
                        // player's facing; all three meet at the same hit point.
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X - 0.2, origin.Y, origin.Z, castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z, (15), 1, 2138347493, Game.Player.Character.Handle, 1, 1, (float)3.2128369E+09);
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X + 0.2, origin.Y, origin.Z, castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z, (15), 1, 2138347493, Game.Player.Character.Handle, 1, 1, (float)3.2128369E+09);
                    }
                }
            }
        }
        public static void ExplosiveAmmo()
        {
            if (Game.Player.Character.IsShooting)
            {
                RaycastResult castResult = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + Utils.RotationToDirection(GameplayCamera.Rotation) * 500f, IntersectOptions.Everything);
                if (castResult.DitHitAnything)
                {
                    // The explosion is owned by the player character and placed at the hit point,
                    // with radius 5 and no camera shake.
                    World.AddOwnedExplosion(Game.Player.Character, castResult.HitCoords, ExplosionType.Bullet, 5, 0);
                }
            }
        }
        public static void FireAmmo()
        {
            if (Game.Player.Character.IsShooting)
            {
                RaycastResult castResult = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + Utils.RotationToDirection(GameplayCamera.Rotation) * 500f, IntersectOptions.Everything);
                if (castResult.DitHitAnything)
                {

                    // Same ray as ExplosiveAmmo, but spawns a fire explosion with radius 20
                    // instead of 5.
                    World.AddOwnedExplosion(Game.Player.Character, new Vector3(castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z), ExplosionType.Molotov1, 20f, 0);
                }
            }
        }
        public static unsafe void InfiniteAmmo()
        {
            if (Function.Call<bool>(Hash.IS_WEAPON_VALID, (int)Game.Player.Character.Weapons.Current.Hash))
            {
                int maxammo;
                // GET_MAX_AMMO writes through the pointer and only serves as a gate; the value is
                // then replaced by the clip capacity.
                if (Function.Call<bool>(Hash.GET_MAX_AMMO, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, &maxammo))
                {
                    maxammo = Function.Call<int>(Hash.GET_MAX_AMMO_IN_CLIP, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, 1);
                    
                    // Refills the clip to capacity on every call so it never runs dry; a capacity
                    // of 0 or less is skipped.
                    if (maxammo > 0)
                        Function.Call(Hash.SET_AMMO_IN_CLIP, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, maxammo);
                }
            }
        }
        public static void VanishingAmmo()
        {
            if (Function.Call<bool>(Hash.IS_PED_SHOOTING, Game.Player.Character.Handle))
            {
                RaycastResult castResult = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + Utils.RotationToDirection(GameplayCamera.Rotation) * 500f, IntersectOptions.Everything);
                if (castResult.DitHitAnything)
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, "scr_rcbarry2");
                    while (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_rcbarry2")) Script.Wait(0);
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, "scr_rcbarry2");
                    Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, "scr_clown_death", castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z, 0, 0, 0, 1f, 0, 0, 0);
                    // Only the first zombie within 4 units of the hit point is affected: it is
                    // killed and hidden, and others nearby are left alone.
                    var zmb = ScriptBase.CurrentGame.ZombiesAlive.FirstOrDefault((Zombie item) => item.Ped.Position.DistanceTo(castResult.HitCoords) < 4f);
                    if (zmb != null)
                    {
                        zmb.Ped.Kill();
                        zmb.Ped.IsVisible = false;
                    }
                }
            }
        }
    }
}
