/*
 * Stand-in for the script host's API: entities are handles into the world model. They compare
 * equal by handle, because the program compares Ped objects that it got separately.
 */
using System;
using System.Linq;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public class Entity : IEquatable<Entity>
    {
        public Entity(int handle) { Handle = handle; }

        public int Handle { get; }
        internal EntityRecord Record => WorldModel.Get(Handle);
        EntityRecord Rec => Record ?? new EntityRecord();

        public bool Exists() => Record != null;
        public Model Model => new Model(Rec.Model);
        public Vector3 Position
        {
            get => Record == null ? Vector3.Zero : WorldModel.PositionOf(Record);
            set { if (Record != null) Record.Position = value; }
        }
        public float Heading { get => Rec.Heading; set => Rec.Heading = value; }
        public int Health
        {
            get => Rec.Health;
            set { Rec.Health = value; if (value <= 0) WorldModel.Kill(Record, 0); }
        }
        public bool IsDead => Record != null && Record.Dead;
        public bool IsVisible { get => Rec.Visible; set => Rec.Visible = value; }
        /// <summary>
        /// Stored only on this wrapper object, so damage still applies and another Ped for the same
        /// handle reads false; in the game the flag belongs to the entity.
        /// </summary>
        public bool IsInvincible { get; set; }
        public Vector3 ForwardVector
        {
            get
            {
                double h = Heading * System.Math.PI / 180;
                return new Vector3((float)-System.Math.Sin(h), (float)System.Math.Cos(h), 0);
            }
        }

        public Vector3 GetOffsetInWorldCoords(Vector3 offset)
        {
            double h = Heading * System.Math.PI / 180;
            float c = (float)System.Math.Cos(h), s = (float)System.Math.Sin(h);
            return Position + new Vector3(offset.X * c - offset.Y * s, offset.X * s + offset.Y * c, offset.Z);
        }

        public Blip AddBlip()
        {
            Rec.Blip = (int)BlipSprite.Standard;
            return new Blip(Handle);
        }
        public Blip CurrentBlip => new Blip(Handle);

        /// <summary>
        /// Only the parent's handle is recorded. The bone, offset and rotation are ignored, while
        /// the game places the entity at that offset from the bone.
        /// </summary>
        public void AttachTo(Entity entity, int boneIndex, Vector3 position, Vector3 rotation)
        {
            Rec.AttachedTo = entity.Handle;
        }

        public bool HasBeenDamagedBy(Entity entity) => Record != null && Record.DamagedBy != 0 && Record.DamagedBy == entity.Handle;
        public void MarkAsNoLongerNeeded() { }
        public void Delete() { WorldModel.Remove(Handle); }

        public bool Equals(Entity other) => !ReferenceEquals(other, null) && other.Handle == Handle;
        public override bool Equals(object obj) => Equals(obj as Entity);
        public override int GetHashCode() => Handle;
        public static bool operator ==(Entity a, Entity b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(Entity a, Entity b) => !(a == b);
    }

    public class Ped : Entity
    {
        public Ped(int handle) : base(handle) { }

        EntityRecord Rec => Record ?? new EntityRecord();
        public int RelationshipGroup { get => Rec.Group; set => Rec.Group = value; }
        public WeaponCollection Weapons => new WeaponCollection(this);
        public Tasks Task => new Tasks(this);
        public bool IsPlayer => Handle == WorldModel.PlayerHandle;
        public bool IsShooting => IsPlayer && WorldModel.ShootTarget != 0;
        /// <summary>
        /// These fixed answers stand in for states the game reads from the ped. Here no ped is ever
        /// in combat, getting up or fallen over.
        /// </summary>
        public bool IsIdle => true;
        public bool IsInCombat => false;
        public bool IsInMeleeCombat => false;
        public bool IsGettingUp => false;
        public bool IsUpright => true;
        public bool IsInVehicle() => Rec.Vehicle != 0 && WorldModel.Get(Rec.Vehicle) != null;
        public Vehicle CurrentVehicle => IsInVehicle() ? new Vehicle(Rec.Vehicle) : null;
        public Entity GetKiller() => Record != null && Record.Dead && Record.Killer != 0 ? new Ped(Record.Killer) : null;
        public void Kill() { WorldModel.Kill(Record, 0); }

        /// <summary>
        /// Gives the ped's position raised 0.7 for the head and unchanged for every other bone, not
        /// the bone's real place on the skeleton.
        /// </summary>
        public Vector3 GetBoneCoord(Bone bone) => Position + new Vector3(0, 0, bone == Bone.SKEL_Head ? 0.7f : 0f);
    }

    public class Vehicle : Entity
    {
        public Vehicle(int handle) : base(handle) { }
        public bool SirenActive { get; set; }
        public bool EngineRunning { get; set; }
        /// <summary>
        /// Always zero, where the game reports the vehicle's motion.
        /// </summary>
        public float Speed => 0f;
        public float CurrentRPM => 0f;
    }

    public class Prop : Entity
    {
        public Prop(int handle) : base(handle) { }
    }

    public class Blip
    {
        readonly int entity;
        public Blip(int entityHandle) { entity = entityHandle; }
        EntityRecord Rec => WorldModel.Get(entity) ?? new EntityRecord();
        public BlipSprite Sprite { get => (BlipSprite)Rec.Blip; set => Rec.Blip = (int)value; }
        public bool IsFlashing { get => Rec.BlipFlashing; set => Rec.BlipFlashing = value; }
        public void Remove() { Rec.Blip = 0; Rec.BlipFlashing = false; }
    }

    public class Weapon
    {
        readonly Ped owner;
        public Weapon(Ped owner, WeaponHash hash) { this.owner = owner; Hash = hash; }
        public WeaponHash Hash { get; }
        public int Ammo
        {
            get
            {
                var rec = owner.Record;
                return rec != null && rec.Weapons.TryGetValue((int)Hash, out var ammo) ? ammo : 0;
            }
        }
    }

    public class WeaponCollection
    {
        readonly Ped owner;
        public WeaponCollection(Ped owner) { this.owner = owner; }

        public Weapon Current => new Weapon(owner, (WeaponHash)(owner.Record?.CurrentWeapon ?? (int)WeaponHash.Unarmed));

        public Weapon Give(WeaponHash hash, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            var rec = owner.Record;
            if (rec != null)
            {
                rec.Weapons.TryGetValue((int)hash, out var ammo);
                rec.Weapons[(int)hash] = ammo + ammoCount;
                if (equipNow) rec.CurrentWeapon = (int)hash;
            }
            return new Weapon(owner, hash);
        }

        public void RemoveAll()
        {
            var rec = owner.Record;
            if (rec == null) return;
            rec.Weapons.Clear();
            rec.Clips.Clear();
            rec.CurrentWeapon = (int)WeaponHash.Unarmed;
        }
    }

    /// <summary>Tasks are accepted and do nothing: the stand-in world has no AI.</summary>
    public class Tasks
    {
        public Tasks(Ped ped) { }
        public void ClearAllImmediately() { }
        public void FightAgainst(Ped target) { }
        public void FightAgainstHatedTargets(float radius, int duration) { }
        public void FleeFrom(Ped ped) { }
        public void TurnTo(Entity target) { }
        public void GoTo(Entity target) { }
        public void EnterVehicle(Vehicle vehicle, VehicleSeat seat) { }
        public void ReactAndFlee(Ped ped) { }
        public void PerformSequence(TaskSequence sequence) { }
    }

    public class TaskSequence
    {
        static int nextHandle = 1;
        public int Handle { get; } = nextHandle++;
        public Tasks AddTask { get; } = new Tasks(null);
        public void Close() { }
    }
}
