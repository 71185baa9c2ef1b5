/*
 * Per-frame effects for special ammo. Most methods act only while the player is shooting. They
 * cast a ray 500 units from the gameplay camera along its facing and apply an effect where it
 * hits: fireworks, a small explosion, fire, or a vanishing kill. InfiniteAmmo instead keeps the
 * current weapon's clip topped up. FireworkAmmo and VanishingAmmo call Script.Wait while assets
 * load, which pauses the calling script until loading is done.
 */
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using GTAV_Zombie.Enums;

namespace GTAV_Zombie {
    public static class PickupThink {
        /// <summary>
        /// Weapon hash used both to load the weapon asset and as the weapon fired by the rocket
        /// shots.
        /// </summary>
        private const int FIREWORK_HASH = 2138347493;

        public static void FireworkAmmo() {
            // An offset in the ped's own space, about 2.67 units ahead and 0.57 units up.
            // GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS turns it into a world-space muzzle origin.
            Vector3 spawnPoint;
            spawnPoint.X = 0.0226f;
            spawnPoint.Y = 2.6707f;
            spawnPoint.Z = 0.5711f;
            if (Game.Player.Character.IsShooting) {
                Vector3 origin;
                RaycastResult raycast = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + (Utils.RotationToDirection(GameplayCamera.Rotation) * 500f), IntersectOptions.Everything);
                if (raycast.DitHitAnything) {
                    origin = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Game.Player.Character.Handle, spawnPoint.X, spawnPoint.Y, spawnPoint.Z);
                    if (Game.Player.Character.IsShooting) {
                        // The asset is requested only if it is not loaded, and then waited for one
                        // frame at a time.
                        if (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, FIREWORK_HASH)) {
                            Function.Call(Hash.REQUEST_WEAPON_ASSET, FIREWORK_HASH);
                            while (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, FIREWORK_HASH)) {
                                Script.Wait(0);
                            }
                        }
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X, origin.Y, origin.Z, raycast.HitCoords.X, raycast.HitCoords.Y, raycast.HitCoords.Z, 15, 1, FIREWORK_HASH, Game.Player.Character.Handle, true, true, 3.2128369E+09f);
                        // The side shots shift origin by 0.2 on world X, so the three-shot spread
                        // follows the world axis whatever the player's facing.
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X - 0.2, origin.Y, origin.Z, raycast.HitCoords.X, raycast.HitCoords.Y, raycast.HitCoords.Z, 15, 1, FIREWORK_HASH, Game.Player.Character.Handle, true, true, 3.2128369E+09f);
                        Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, origin.X + 0.2, origin.Y, origin.Z, raycast.HitCoords.X, raycast.HitCoords.Y, raycast.HitCoords.Z, 15, 1, FIREWORK_HASH, Game.Player.Character.Handle, true, true, 3.2128369E+09f);
                    }
                }
            }
        }

        public static void ExplosiveAmmo() {
            if (Game.Player.Character.IsShooting) {
                RaycastResult raycast = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + (Utils.RotationToDirection(GameplayCamera.Rotation) * 500f), IntersectOptions.Everything);
                if (raycast.DitHitAnything) {
                    // An owned explosion credits the damage to the player. The last argument is
                    // zero camera shake.
                    World.AddOwnedExplosion(Game.Player.Character, raycast.HitCoords, ExplosionType.Bullet, 5f, 0f);
                }
            }
        }

        public static void FireAmmo() {
            if (Game.Player.Character.IsShooting) {
                RaycastResult raycast = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + (Utils.RotationToDirection(GameplayCamera.Rotation) * 500f), IntersectOptions.Everything);
                if (raycast.DitHitAnything) {
                    // A fire-type explosion with a scale of 20 at the hit point.
                    World.AddOwnedExplosion(Game.Player.Character, new Vector3(raycast.HitCoords.X, raycast.HitCoords.Y, raycast.HitCoords.Z), ExplosionType.Molotov1, 20f, 0f);
                }
            }
        }

        /// <summary>
        /// Unsafe so the address of maxAmmo can be passed to the native. Only the boolean result of
        /// GET_MAX_AMMO gates the refill. The value written is the clip capacity, so calling this
        /// every frame keeps the clip full.
        /// </summary>
        public unsafe static void InfiniteAmmo() {
            if (Function.Call<bool>(Hash.IS_WEAPON_VALID, (int)Game.Player.Character.Weapons.Current.Hash)) {
                int maxAmmo;
                if (Function.Call<bool>(Hash.GET_MAX_AMMO, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, &maxAmmo)) {
                    maxAmmo = Function.Call<int>(Hash.GET_MAX_AMMO_IN_CLIP, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, 1);
                    if (maxAmmo > 0) {
                        Function.Call(Hash.SET_AMMO_IN_CLIP, Game.Player.Character.Handle, (int)Game.Player.Character.Weapons.Current.Hash, maxAmmo);
                    }
                }
            }
        }

        public static void VanishingAmmo() {
            // Uses the native shooting check on the ped handle rather than IsShooting.
            if (Function.Call<bool>(Hash.IS_PED_SHOOTING, Game.Player.Character.Handle)) {
                RaycastResult castResult = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + (Utils.RotationToDirection(GameplayCamera.Rotation) * 500f), IntersectOptions.Everything);
                if (castResult.DitHitAnything) {
                    // The particle asset is requested and waited for on every hit before the
                    // effect plays.
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, "scr_rcbarry2");
                    while (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_rcbarry2")) Script.Wait(0);
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, "scr_rcbarry2");
                    Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, "scr_clown_death", castResult.HitCoords.X, castResult.HitCoords.Y, castResult.HitCoords.Z, 0f, 0f, 0f, 1f, 0, 0, 0);
                    // Only the first zombie in list order within 4 units of the hit is killed and
                    // hidden.
                    Zombie z = CurrentGame.ZombiesAlive.FirstOrDefault((Zombie item) => item.Ped.Position.DistanceTo(castResult.HitCoords) < 4f);
                    if (z != null) {
                        z.Ped.Kill();
                        z.Ped.IsVisible = false;
                    }
                }
            }
        }
    }
}
