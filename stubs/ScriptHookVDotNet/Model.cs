/*
 * Stand-in for the script host's API: a model names a ped, vehicle or prop by its hash. Models
 * are always loaded in the stand-in world.
 */
using GTA.Native;

namespace GTA
{
    public struct Model
    {
        public int Hash { get; }

        public Model(int hash) { Hash = hash; }
        public Model(string name) : this(Game.GenerateHash(name)) { }
        public Model(PedHash hash) : this((int)hash) { }
        public Model(VehicleHash hash) : this((int)hash) { }

        public bool IsLoaded => true;
        public bool IsInCdImage => true;
        public void Request() { }
        public bool Request(int timeout) => true;
        public void MarkAsNoLongerNeeded() { }

        public static implicit operator Model(int hash) => new Model(hash);
        public static implicit operator Model(string name) => new Model(name);
        public static implicit operator Model(PedHash hash) => new Model(hash);
        public static implicit operator Model(VehicleHash hash) => new Model(hash);
        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;
        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;
        public override bool Equals(object obj) => obj is Model m && m.Hash == Hash;
        public override int GetHashCode() => Hash;
        public override string ToString() => WorldModel.NameOf(Hash);
    }
}
