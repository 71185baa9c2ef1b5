/*
 * Fires one bullet straight down onto each stored point. The constructor keeps the caller's list,
 * and Create loads the model whose hash it passes to the shot native before shooting at every
 * position.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;
using Keys = GTA.Control;
using ScriptBase.Enums;
using System.ServiceModel;

namespace ScriptBase.GameObjects
{
    public class Airstrike
    {
        List<Vector3> _attackPositions;
        public List<Vector3> AttackPositions
        {
            get
            {
                return _attackPositions;
            }
        }

        public Airstrike (List<Vector3> attackPositions)
        {
            _attackPositions = attackPositions;
        }

        public void Create()
        {
            int hash = 324506233;
            // Waits one frame at a time with Script.Wait(0) until the model is loaded, so no shot
            // is fired before loading finishes.
            if (!Function.Call<bool>(Hash.HAS_MODEL_LOADED, hash))
            {
                Function.Call(Hash.REQUEST_MODEL, hash);
                while (!Function.Call<bool>(Hash.HAS_MODEL_LOADED, hash))
                    Script.Wait(0);
            }

            foreach (var position in _attackPositions)
            {
                // The shot starts 1000 units above its target, e.g. a target at (10, 20, 30) is
                // fired at from (10, 20, 1030).
                var initSpawn = new Vector3(position.X, position.Y, position.Z + 1000);
                Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS_IGNORE_ENTITY, initSpawn.X, initSpawn.Y, initSpawn.Z, position.X, position.Y, position.Z, 15, 1, hash, -1, 1, 1, 300.0f);
            }            
        }
    }
}
