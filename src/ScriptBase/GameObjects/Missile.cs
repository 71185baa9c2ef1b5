/*
 * A bought missile. BeginRoutine puts it in ObjectManager.SpawnedMissiles. Each update while it is
 * pending marks the spot the player aims at; the next time the player fires, an Airstrike comes
 * down on the last weapon impact and points around it, and the missile reports itself done.
 */
using System.Collections.Generic;
using System.Drawing;
using GTA;
using GTA.Math;

namespace ScriptBase.GameObjects
{
    public class Missile
    {
        const int StrikePoints = 8;
        const float StrikeRadius = 4f;

        public void BeginRoutine()
        {
            ObjectManager.SpawnedMissiles.Add(this);
        }

        public void UpdateStatus(out bool pending)
        {
            pending = true;
            Ped player = Game.Player.Character;

            RaycastResult aim = World.Raycast(GameplayCamera.Position, GameplayCamera.Position + Utils.RotationToDirection(GameplayCamera.Rotation) * 500f, IntersectOptions.Everything);
            if (aim.DitHitAnything)
            {
                Scripts.DrawMarker(1, aim.HitCoords, Vector3.Zero, Vector3.Zero, new Vector3(StrikeRadius * 2, StrikeRadius * 2, 1f), Color.Red);
            }

            if (!player.IsShooting) return;

            Vector3 impact;
            Scripts.GetPedLastWeaponImpactCoord(player, out impact);
            if (impact == Vector3.Zero) return;

            List<Vector3> points = new List<Vector3> { impact };
            for (int i = 0; i < StrikePoints; i++)
            {
                points.Add(Utils.DrawCircle(impact, StrikeRadius, StrikePoints, i));
            }
            new Airstrike(points).Create();
            pending = false;
        }
    }
}
