/*
 * Stand-in for the script host's API: World, Game, Player and the gameplay camera, answered from
 * the world model.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public static class World
    {
        public static Weather Weather { get => WorldModel.Weather; set => WorldModel.Weather = value; }

        public static int AddRelationshipGroup(string name)
        {
            int hash = Game.GenerateHash(name);
            WorldModel.Groups[hash] = name;
            return hash;
        }
        public static void RemoveRelationshipGroup(int group) { }
        /// <summary>
        /// Relationships between groups are not kept, so setting one has no effect on any ped here.
        /// </summary>
        public static void SetRelationshipBetweenGroups(Relationship relationship, int group1, int group2) { }

        public static Ped[] GetAllPeds() => WorldModel.Peds.Select(r => new Ped(r.Handle)).ToArray();
        public static Ped[] GetNearbyPeds(Ped ped, float radius) =>
            WorldModel.Peds.Where(r => r.Handle != ped.Handle && WorldModel.PositionOf(r).DistanceTo(ped.Position) <= radius).Select(r => new Ped(r.Handle)).ToArray();
        public static Prop[] GetNearbyProps(Vector3 position, float radius) =>
            WorldModel.Entities.Values.Where(r => r.Kind == "prop" && WorldModel.PositionOf(r).DistanceTo(position) <= radius).Select(r => new Prop(r.Handle)).ToArray();

        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) =>
            new Prop(WorldModel.Create("prop", model.Hash, position).Handle);

        public static void AddExplosion(Vector3 position, ExplosionType type, float radius, float cameraShake) =>
            AddOwnedExplosion(null, position, type, radius, cameraShake);

        /// <summary>A flare harms nobody; fire harms those not fire proof; the rest harm those not explosion proof.</summary>
        public static void AddOwnedExplosion(Ped owner, Vector3 position, ExplosionType type, float radius, float cameraShake)
        {
            if (type == ExplosionType.Flare) return;
            WorldModel.Harm(position, radius, type == ExplosionType.Molotov1 ? "fire" : "explosion", owner?.Handle ?? 0);
        }

        /// <summary>
        /// Source, target and options are ignored: the ray hits the world model's current shoot
        /// target wherever it is, or nothing when there is none.
        /// </summary>
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectOptions options)
        {
            var hit = WorldModel.Get(WorldModel.ShootTarget);
            return hit == null ? new RaycastResult() : new RaycastResult(true, WorldModel.PositionOf(hit));
        }

    }

    public struct RaycastResult
    {
        public RaycastResult(bool hit, Vector3 coords) { DitHitAnything = hit; HitCoords = coords; }
        public bool DitHitAnything { get; }
        public Vector3 HitCoords { get; }
    }

    public static class GameplayCamera
    {
        /// <summary>
        /// A fixed point 2 units toward -Y and 1 up from the player, with zero rotation, not
        /// wherever the game's camera is.
        /// </summary>
        public static Vector3 Position => Game.Player.Character.Position + new Vector3(0, -2, 1);
        public static Vector3 Rotation => Vector3.Zero;
    }

    public class Player
    {
        public int Handle => 0;
        public string Name => WorldModel.PlayerName;
        public Ped Character => new Ped(WorldModel.PlayerHandle);
    }

    public static class Game
    {
        public static Player Player { get; } = new Player();
        public static int GameTime => Host.GameTime;
        public static Size ScreenResolution => new Size(UI.WIDTH, UI.HEIGHT);
        public static bool IsKeyPressed(Keys key) => Host.PressedKeys.Contains(key);
        public static void PlaySound(string soundFile, string soundSet) { }

        /// <summary>The game's one-at-a-time hash of the lower-cased text.</summary>
        public static int GenerateHash(string input)
        {
            uint hash = 0;
            foreach (byte c in System.Text.Encoding.UTF8.GetBytes(input.ToLowerInvariant()))
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            int result = unchecked((int)hash);
            WorldModel.RegisterName(result, input.ToLowerInvariant());
            return result;
        }
    }
}
