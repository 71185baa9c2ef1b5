/*
 * Stand-in for the game's natives: the ones whose results the program uses, answered from the
 * world model. Loading natives answer true; any other native is accepted and returns the default.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using GTA.Math;

namespace GTA.Native
{
    static class Natives
    {
        static readonly StringBuilder notification = new StringBuilder();
        static int nextId = 1;

        static int I(InputArgument[] a, int i) => a[i].Value is float f ? (int)f : a[i].Value is bool b ? (b ? 1 : 0) : Convert.ToInt32(a[i].Value);
        static float F(InputArgument[] a, int i) => Convert.ToSingle(a[i].Value);
        static string S(InputArgument[] a, int i) => a[i].Value as string;
        static Vector3 V(InputArgument[] a, int i) => new Vector3(F(a, i), F(a, i + 1), F(a, i + 2));
        static EntityRecord E(InputArgument[] a, int i) => WorldModel.Get(I(a, i));

        static void Out(InputArgument[] a, int i, object value)
        {
            if (a[i] is OutputArgument output) { output.Result = value; return; }
            if (!(a[i].Value is IntPtr ptr)) return;
            if (value is Vector3 v) Marshal.Copy(new[] { v.X, 0, v.Y, 0, v.Z, 0 }, 0, ptr, 6);
            else if (value is float f) Marshal.Copy(new[] { f }, 0, ptr, 1);
            else Marshal.WriteInt32(ptr, Convert.ToInt32(value));
        }

        static int Ammo(EntityRecord ped, int weapon) => ped != null && ped.Weapons.TryGetValue(weapon, out var ammo) ? ammo : 0;

        static Vector3 Node(Vector3 near, int n)
        {
            double angle = n * 2.4;
            return new Vector3(near.X + (float)System.Math.Cos(angle) * (15 + n), near.Y + (float)System.Math.Sin(angle) * (15 + n), 0);
        }

        static int CreatePickup(int type, Vector3 position, int value, int model)
        {
            var rec = WorldModel.Create("pickup", model == 0 || model == 1 || model == -1 ? type : model, position);
            rec.Value = value;
            return rec.Handle;
        }

        /// <summary>A shot kills the peds near where it lands, unless bullet proof; the shooter counts as killer.</summary>
        static void Shot(InputArgument[] a)
        {
            WorldModel.Harm(V(a, 3), 2f, "bullet", I(a, 9));
        }

        public static object Invoke(Hash hash, InputArgument[] a)
        {
            string name = hash.ToString();
            // Every HAS_..._LOADED query answers true at once, so load-and-wait loops end on their
            // first check.
            if (name.StartsWith("HAS_") && name.EndsWith("_LOADED")) return true;
            switch (hash)
            {
                case Hash.CREATE_PED:
                    return WorldModel.Create("ped", I(a, 1), V(a, 2)).Handle;
                case Hash.CREATE_PED_INSIDE_VEHICLE:
                {
                    var vehicle = E(a, 0);
                    if (vehicle == null) return 0;
                    var ped = WorldModel.Create("ped", I(a, 2), vehicle.Position);
                    ped.Vehicle = vehicle.Handle;
                    return ped.Handle;
                }
                case Hash.CREATE_VEHICLE:
                {
                    var vehicle = WorldModel.Create("vehicle", I(a, 0), V(a, 1));
                    vehicle.Heading = F(a, 4);
                    return vehicle.Handle;
                }
                case Hash.SET_PED_INTO_VEHICLE:
                    if (E(a, 0) != null && E(a, 1) != null) E(a, 0).Vehicle = I(a, 1);
                    return null;
                case Hash.CREATE_AMBIENT_PICKUP:
                    return CreatePickup(I(a, 0), V(a, 1), I(a, 5), I(a, 6));
                case Hash.CREATE_PICKUP:
                    return CreatePickup(I(a, 0), V(a, 1), I(a, 5), I(a, 7));
                case Hash.CREATE_PICKUP_ROTATE:
                    return CreatePickup(I(a, 0), V(a, 1), I(a, 8), I(a, 11));
                case Hash.DOES_ENTITY_EXIST:
                    return E(a, 0) != null;
                case Hash.GET_PLAYER_PED:
                    // Only player index 0 exists here; any other index gets handle 0.
                    return I(a, 0) == 0 ? WorldModel.PlayerHandle : 0;
                case Hash.GET_PLAYER_NAME:
                    return I(a, 0) == 0 ? WorldModel.PlayerName : "**Invalid**";
                case Hash.NETWORK_HANDLE_FROM_PLAYER:
                    Out(a, 1, Game.GenerateHash(WorldModel.PlayerName) & 0x7FFFFFFF);
                    return null;
                case Hash.GET_HASH_KEY:
                    return Game.GenerateHash(S(a, 0));
                case Hash.GET_RANDOM_INT_IN_RANGE:
                    // The upper bound is exclusive, as in Random.Next. When max is below min,
                    // Math.Max makes the result min.
                    return WorldModel.Random.Next(I(a, 0), System.Math.Max(I(a, 0), I(a, 1)));
                case Hash.GET_RANDOM_FLOAT_IN_RANGE:
                    return F(a, 0) + (float)WorldModel.Random.NextDouble() * (F(a, 1) - F(a, 0));
                case Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING:
                    // Nodes are made up on a spiral around the given point: node n lies 15+n units
                    // away at angle n*2.4 radians at height 0, with heading n*37 mod 360 and 2 in
                    // the next out slot. For n=2 that is 17 units at 4.8 rad, heading 74.
                    Out(a, 4, Node(V(a, 0), I(a, 3)));
                    Out(a, 5, (float)(I(a, 3) * 37 % 360));
                    Out(a, 6, 2);
                    return true;
                case Hash.GET_NTH_CLOSEST_VEHICLE_NODE:
                    Out(a, 4, Node(V(a, 0), I(a, 3)));
                    return true;
                case Hash.GET_GROUND_Z_FOR_3D_COORD:
                    // The ground is flat at height 0 everywhere.
                    Out(a, 3, 0f);
                    return true;
                case Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS:
                    return new Entity(I(a, 0)).GetOffsetInWorldCoords(V(a, 1));
                case Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS:
                    return V(a, 1) - new Entity(I(a, 0)).Position;
                case Hash.GET_MODEL_DIMENSIONS:
                    // Every model gets the same bounding box, whatever its hash.
                    Out(a, 1, new Vector3(-1f, -2.4f, -0.7f));
                    Out(a, 2, new Vector3(1f, 2.4f, 0.8f));
                    return null;
                case Hash.GET_PED_SOURCE_OF_DEATH:
                    return E(a, 0)?.Killer ?? 0;
                case Hash.GET_PED_LAST_DAMAGE_BONE:
                    Out(a, 1, E(a, 0)?.LastBone ?? 0);
                    return (E(a, 0)?.LastBone ?? 0) != 0;
                case Hash.CLEAR_PED_LAST_DAMAGE_BONE:
                    if (E(a, 0) != null) E(a, 0).LastBone = 0;
                    return null;
                case Hash.GET_PED_HEAD_BONE_INDEX:
                    Out(a, 1, (int)Bone.SKEL_Head);
                    return true;
                case Hash.APPLY_DAMAGE_TO_PED:
                    if (E(a, 0) != null) new Entity(I(a, 0)).Health -= I(a, 1);
                    return null;
                case Hash.SET_ENTITY_PROOFS:
                {
                    var rec = E(a, 0);
                    if (rec == null) return null;
                    string[] kinds = { "bullet", "fire", "explosion", "collision", "melee", "unk", "unk1", "drown" };
                    rec.Proofs = string.Join(",", kinds.Where((k, i) => i + 1 < a.Length && I(a, i + 1) != 0));
                    return null;
                }
                case Hash.GET_MAX_AMMO:
                    // Fixed limits for every weapon: 250 rounds in all, and 12 per clip below.
                    Out(a, 2, 250);
                    return true;
                case Hash.GET_MAX_AMMO_IN_CLIP:
                    return 12;
                case Hash.GET_AMMO_IN_PED_WEAPON:
                    return Ammo(E(a, 0), I(a, 1));
                case Hash.GET_PED_AMMO_TYPE_FROM_WEAPON:
                    // The weapon hash doubles as its ammo type, so SET_PED_AMMO_BY_TYPE below sets
                    // that one weapon's ammo, and only if the ped already holds it.
                    return I(a, 1);
                case Hash.SET_PED_AMMO_BY_TYPE:
                    if (E(a, 0) != null && E(a, 0).Weapons.ContainsKey(I(a, 1))) E(a, 0).Weapons[I(a, 1)] = I(a, 2);
                    return null;
                case Hash.SET_AMMO_IN_CLIP:
                    if (E(a, 0) == null || !E(a, 0).Weapons.ContainsKey(I(a, 1))) return false;
                    E(a, 0).Clips[I(a, 1)] = I(a, 2);
                    return true;
                case Hash.IS_WEAPON_VALID:
                    return I(a, 0) != 0;
                case Hash.IS_PED_SHOOTING:
                    return I(a, 0) == WorldModel.PlayerHandle && WorldModel.ShootTarget != 0;
                case Hash.GET_PED_LAST_WEAPON_IMPACT_COORD:
                    Out(a, 1, WorldModel.HasImpact ? WorldModel.LastImpact : Vector3.Zero);
                    return WorldModel.HasImpact;
                case Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS:
                case Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS_IGNORE_ENTITY:
                    Shot(a);
                    return null;
                case Hash.TRIGGER_MUSIC_EVENT:
                    WorldModel.LastMusicEvent = S(a, 0);
                    return true;
                case Hash.PREPARE_MUSIC_EVENT:
                    return true;
                case Hash.SET_WEATHER_TYPE_NOW_PERSIST:
                case Hash.SET_OVERRIDE_WEATHER:
                    if (Enum.TryParse(S(a, 0), true, out Weather weather)) WorldModel.Weather = weather;
                    return null;
                case Hash._SET_NOTIFICATION_TEXT_ENTRY:
                    notification.Clear();
                    return null;
                case Hash._ADD_TEXT_COMPONENT_STRING:
                    notification.Append(S(a, 0));
                    return null;
                case Hash._DRAW_NOTIFICATION:
                    UI.Notify(notification.ToString());
                    notification.Clear();
                    return nextId++;
                case Hash.GET_SEQUENCE_PROGRESS:
                    return -1; // the world model runs no tasks, so no ped is in a sequence
                case Hash.GET_SOUND_ID:
                    return nextId++;
                default:
                    return null;
            }
        }
    }
}
