/*
 * Fires one shot straight down onto each stored position from 1000 units above it, after making
 * sure the weapon asset the shots use is loaded.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System.Collections.Generic;

namespace GTAV_Zombie
{
    public class Airstrike
    {
        private List<Vector3> _attackPositions;

        public List<Vector3> AttackPositions { get => _attackPositions; }

        public Airstrike(List<Vector3> attackPositions)
        {
            _attackPositions = attackPositions;
        }

        public void Create()
        {
            if (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, 324506233))
            {
                Function.Call(Hash.REQUEST_WEAPON_ASSET, 324506233);
                // Blocks the calling script until the asset is ready, yielding one frame per
                // check.
                while (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, 324506233))
                    Script.Wait(0);
            }

            foreach (Vector3 pos in _attackPositions)
            {
                // For a target at (10, 20, 30), the shot starts at (10, 20, 1030).
                Vector3 relpos = new Vector3(pos.X, pos.Y, pos.Z + 1000f);
                Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, relpos.X, relpos.Y, relpos.Z, pos.X, pos.Y, pos.Z, 15, 1, 324506233, -1, 1, 1, 3.2128369E+09f);
            }

        }
    }

}
