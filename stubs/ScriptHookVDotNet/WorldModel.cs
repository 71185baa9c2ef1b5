/*
 * Stand-in for the game itself: a plain world model. It keeps entities by handle (no physics, no
 * AI, no rendering) and answers the program's calls from that state. The host's world commands
 * (list, kill, collect, shoot, move, enter, die) act on it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public class EntityRecord
    {
        public int Handle;
        public string Kind;
        public int Model;
        public Vector3 Position;
        public float Heading;
        public int Health = 200;
        public bool Dead;
        public int Killer;
        public int LastBone;
        public int DamagedBy;
        public int DeathTime;
        public int Group;
        public bool Visible = true;
        public int Blip;
        public bool BlipFlashing;
        public string Proofs = "";
        public Dictionary<int, int> Weapons = new Dictionary<int, int>();
        public Dictionary<int, int> Clips = new Dictionary<int, int>();
        public int CurrentWeapon = (int)WeaponHash.Unarmed;
        public int Vehicle;
        public int AttachedTo;
        public int Value;
    }

    public static class WorldModel
    {
        public static readonly SortedDictionary<int, EntityRecord> Entities = new SortedDictionary<int, EntityRecord>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static readonly Dictionary<int, string> Groups = new Dictionary<int, string>();
        static int nextHandle = 1;
        public static readonly Random Random = new Random();

        public static int PlayerHandle;
        public static string PlayerName = "Player";
        public static Weather Weather = Weather.ExtraSunny;
        public static string LastMusicEvent = "none";
        /// <summary>The entity the player shoots at during the current frame, or 0.</summary>
        public static int ShootTarget;
        public static bool HasImpact;
        public static Vector3 LastImpact;

        static WorldModel()
        {
            foreach (var type in new[] { typeof(WeaponHash), typeof(PedHash), typeof(VehicleHash), typeof(PickupType) })
                foreach (var name in Enum.GetNames(type))
                    names[unchecked((int)Convert.ToInt64(Enum.Parse(type, name)))] = name;
            PlayerHandle = Create("ped", Game.GenerateHash("player_zero"), new Vector3(0, 0, 0)).Handle;
            // A few of the game's own peds, in none of the program's groups.
            Create("ped", Game.GenerateHash("a_m_y_hipster_01"), new Vector3(12, 6, 0));
            Create("ped", Game.GenerateHash("a_f_y_tourist_01"), new Vector3(-9, 14, 0));
            Create("ped", Game.GenerateHash("a_m_m_business_01"), new Vector3(5, -16, 0));
        }

        public static void RegisterName(int hash, string name) { names[hash] = name; }
        public static string NameOf(int hash) => names.TryGetValue(hash, out var n) ? n : "0x" + hash.ToString("X8");

        public static EntityRecord Create(string kind, int model, Vector3 position)
        {
            var rec = new EntityRecord { Handle = nextHandle++, Kind = kind, Model = model, Position = position };
            if (kind != "ped") rec.Health = 1000;
            Entities[rec.Handle] = rec;
            return rec;
        }

        public static EntityRecord Get(int handle) => Entities.TryGetValue(handle, out var rec) ? rec : null;
        public static EntityRecord Player => Get(PlayerHandle);

        public static void Remove(int handle)
        {
            if (handle == PlayerHandle) return;
            Entities.Remove(handle);
            foreach (var rec in Entities.Values.Where(r => r.Vehicle == handle).ToList()) Entities.Remove(rec.Handle);
        }

        public static Vector3 PositionOf(EntityRecord rec)
        {
            var vehicle = rec.Vehicle != 0 ? Get(rec.Vehicle) : null;
            return vehicle != null ? vehicle.Position : rec.Position;
        }

        public static IEnumerable<EntityRecord> Peds => Entities.Values.Where(r => r.Kind == "ped");

        public static void Kill(EntityRecord rec, int killer, int bone = 0)
        {
            if (rec == null || rec.Kind != "ped" || rec.Dead) return;
            rec.Dead = true;
            rec.Health = 0;
            rec.Killer = killer;
            rec.DamagedBy = killer;
            rec.LastBone = bone;
            rec.DeathTime = Game.GameTime;
        }

        /// <summary>Peds near the point die unless proof against the kind of harm; the owner counts as killer.</summary>
        public static void Harm(Vector3 point, float radius, string proof, int owner)
        {
            // Every live ped inside the radius that lacks the proof dies outright, however near
            // the edge it stands; in the game, such harm deals damage that can leave a ped alive.
            foreach (var rec in Peds.Where(r => !r.Dead && PositionOf(r).DistanceTo(point) <= radius).ToList())
                if (!rec.Proofs.Split(',').Contains(proof)) Kill(rec, owner > 0 ? owner : 0);
        }

        /// <summary>Runs whenever game time moves: the player's ped comes back five seconds after dying.</summary>
        public static void Update()
        {
            var player = Player;
            // The player's ped revives in place with 200 health after exactly 5000 ms of game
            // time; the game instead plays its death sequence and respawns the player elsewhere,
            // such as at a hospital.
            if (player.Dead && Game.GameTime - player.DeathTime >= 5000)
            {
                player.Dead = false;
                player.Health = 200;
                player.Killer = 0;
                player.LastBone = 0;
            }
        }

        public static string Describe(EntityRecord rec)
        {
            string group = rec.Group == 0 ? "none" : Groups.TryGetValue(rec.Group, out var g) ? g : rec.Group.ToString();
            string weapons = rec.Weapons.Count == 0 ? "none" : string.Join(",", rec.Weapons.Select(w => $"{NameOf(w.Key)}:{w.Value}" + (rec.Clips.TryGetValue(w.Key, out var c) ? $"/clip{c}" : "")));
            return $"{rec.Handle} {rec.Kind} model={NameOf(rec.Model)} pos={PositionOf(rec)} health={rec.Health} {(rec.Dead ? "dead" : "alive")} killer={rec.Killer} group={group}"
                + $" weapons={weapons} current={NameOf(rec.CurrentWeapon)} vehicle={rec.Vehicle} blip={(rec.Blip == 0 ? "none" : rec.Blip + (rec.BlipFlashing ? "/flashing" : ""))}"
                + $" proofs={(rec.Proofs == "" ? "none" : rec.Proofs)} attached={rec.AttachedTo}" + (rec.Handle == PlayerHandle ? " player" : "") + (rec.Visible ? "" : " invisible");
        }

        public static IEnumerable<string> List()
        {
            yield return $"time={Game.GameTime} weather={Weather} music={LastMusicEvent}";
            foreach (var rec in Entities.Values) yield return Describe(rec);
        }
    }
}
