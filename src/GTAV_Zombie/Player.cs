/*
 * Keeps one player's score state (cash balance, kills, headshots) next to the game ped it wraps,
 * and applies rewards to that ped. These rewards are weapons, ammo, attachments and tints, health,
 * airdrops, missile strikes and spiked vehicle armour. The counters change only through the add,
 * remove, clear and reset methods. Weapon rewards go through native calls on the ped's current
 * weapon, so which weapon is held when a method runs decides what it affects. The weapons list is
 * filled both when a weapon is given and when UpdateStatus first sees a weapon held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using GTAV_Zombie.Enums;

namespace GTAV_Zombie
{
    public class Player
    {
        /// <summary>
        /// The wrapped game ped; every reward and native call targets its handle.
        /// </summary>
        private Ped _ped;
        private Model _model;
        /// <summary>
        /// Plain int with no bounds, so RemoveFromBalance can take it below zero.
        /// </summary>
        private int _balance;
        private int _kills;
        private int _headshots;
        private DamageProofs _proofs;
        /// <summary>
        /// Hash and ammo pairs added by GiveWeapon and UpdateStatus, and replaced with an empty
        /// list by Reset.
        /// </summary>
        private List<KeyValuePair<WeaponHash, int>> _weapons;

        #region Properties

        public Ped Ped
        {
            get { return _ped; }
            set { _ped = value; }
        }
        public Model Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }
        public int Balance
        {
            get
            {
                return _balance;
            }
        }
        public int Kills
        {
            get
            {
                return _kills;
            }
        }
        public int Headshots
        {
            get
            {
                return _headshots;
            }
        }
        public DamageProofs Proofs
        {
            get
            {
                return _proofs;
            }
        }
        public List<KeyValuePair<WeaponHash, int>> Weapons
        {
            get
            {
                return _weapons;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors start the balance at zero, take the model from the ped, and move the
        /// ped into the shared player relationship group.
        /// </summary>
        public Player (Ped ped)
        {
            this._ped = ped;
            _model = ped.Model;
            _balance = 0;
            _proofs = new DamageProofs(ped);
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
            _ped.RelationshipGroup = GTAV_Zombie.PlayerRelationshipGroup;
        }
        /// <summary>
        /// Same setup as the Ped overload, but it wraps a raw handle in a new Ped first.
        /// </summary>
        public Player (int pedHandle)
        {
            this._ped = new Ped(pedHandle);
            _model = _ped.Model;
            _balance = 0;
            _proofs = new DamageProofs(_ped);
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
            _ped.RelationshipGroup = GTAV_Zombie.PlayerRelationshipGroup;
        }

        #endregion

        #region Member Functions

        public void RegisterKill ()
        {
            this._kills++;
        }
        public void AddToBalance (int amount)
        {
            this._balance += amount;
        }
        public void RemoveFromBalance (int amount)
        {
            this._balance -= amount;
        }
        public void AddToKills (int amount)
        {
            this._kills += amount;
        }
        public void RemoveFromKills (int amount)
        {
            this._kills -= amount;
        }
        public void AddToHeadshots(int amount)
        {
            this._headshots += amount;
        }
        public void RemoveFromHeadshots(int amount)
        {
            this._headshots -= amount;
        }
        public void ClearBalance ()
        {
            this._balance = 0;
        }

        /// <summary>
        /// Adds the value straight to the ped's health points, with no scaling to a percentage.
        /// </summary>
        public void GiveHealth (int percentage)
        {
            _ped.Health += percentage;
        }
        /// <summary>
        /// Clears balance, kills and the weapons list; headshots and damage proofs are not touched
        /// here.
        /// </summary>
        public void Reset ()
        {
            _balance = 0;
            _kills = 0;
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
        }
        public void SetDamageProofs (DamageProofs proofs, bool value = true)
        {
            _proofs = proofs;
        }
        /// <summary>
        /// Gives the weapon with zero ammo, then lets GiveAmmo top it up, so ammo lands on this
        /// weapon only if it is the one currently held. The pair recorded afterwards takes its ammo
        /// from the returned weapon object.
        /// </summary>
        public void GiveWeapon (WeaponHash weapon, int percentage, bool equip = false)
        {
            var playerWeapon = _ped.Weapons.Give(weapon, 0, true, equip);
            GiveAmmo(percentage);

            _weapons.Add(new KeyValuePair<WeaponHash, int>(playerWeapon.Hash, playerWeapon.Ammo));
        }

        /// <summary>
        /// The percentage is of the current weapon's max ammo, and integer division truncates it.
        /// For example, a max of 250 with percentage 5 gives 250 * 5 / 100 = 12 rounds, and the
        /// default 100 adds a full max.
        /// </summary>
        public void GiveAmmo (int percentage = 100)
        {
            var maxAmmo = new OutputArgument();
            Function.Call(Hash.GET_MAX_AMMO, Ped.Handle, (int) Ped.Weapons.Current.Hash, maxAmmo);
            var extraAmmo = maxAmmo.GetResult<int>() * percentage / 100;
            var currentAmmo = Function.Call<int>(Hash.GET_AMMO_IN_PED_WEAPON, Ped.Handle, (int) Ped.Weapons.Current.Hash);
            // Ammo is set by ammo type, so every weapon that shares the type sees the new count,
            // which is the old count plus the computed extra.
            Function.Call(Hash.SET_PED_AMMO_BY_TYPE, Ped.Handle, Function.Call<int>(Hash.GET_PED_AMMO_TYPE_FROM_WEAPON, Ped.Handle, (int) Ped.Weapons.Current.Hash), currentAmmo + extraAmmo);
        }
        /// <summary>
        /// The jet starts 250 units above a random point near the player character and flies to a
        /// point 50 units above this ped.
        /// </summary>
        public void GiveAirdrop ()
        {
            var tempSpawn = Scripts.GetRandomPositionFromEntity(Game.Player.Character);
            var targetLocation = Ped.Position + new Vector3(0, 0, 50);
            var loot = Utils.GetRandomItem<LootType>(LootType.Armour);
            var airdrop = new AmbientJet(tempSpawn + new Vector3(0, 0, 250), targetLocation);

            // Loads the drop with a single loot item of the randomly chosen type before it is
            // marked as purchased.
            airdrop.SetupAirdropInventory(new List<Loot>() { new Loot(loot) });
            airdrop.Airdrop.Purchased = true;
        }
        public void GiveMissile ()
        {
            // Passes the stored proofs back in unchanged before the missile routine starts.
            SetDamageProofs(_proofs, true);

            var missile = new Missile();
            missile.BeginRoutine();
        }
        /// <summary>
        /// Does nothing unless the ped is in a vehicle. It then attaches pairs of spike props, each
        /// pair at one spot with the second turned 180 degrees on Y, in rows along two sides and
        /// across one end of the vehicle's model box.
        /// </summary>
        public bool GiveVehicleArmour()
        {
            if (_ped.IsInVehicle())
            {
                // Any spike-model prop within 5 units is taken to mean the armour is already
                // fitted, which stops a second call from stacking another set.
                var spikes = World.GetNearbyProps(_ped.Position, 5f);
                var spikeIDs = spikes.Select(x => x.Model.Hash);
                var spikeCheck = new Model("prop_tyre_spike_01");

                //If we already have spikes, exit.
                if (spikeIDs.Contains(spikeCheck.Hash))
                {
                    UI.Notify("Upgrade already added.");
                    return false;
                }

                var vehicle = Game.Player.Character.CurrentVehicle;
                var spikeProp = new Model("prop_tyre_spike_01");
                // Asks for the model with a one-second timeout when it is not loaded yet, before
                // any prop is created from it.
                if(!spikeProp.IsLoaded || !spikeProp.IsInCdImage)
                {
                    spikeProp.Request(1000);
                }

                OutputArgument outMin = new OutputArgument();
                OutputArgument outMax = new OutputArgument();
                // The native fills its first output with one corner of the model box and its
                // second with the other. The names below are swapped, so minimumVector holds the
                // larger corner and maximumVector the smaller one.
                Function.Call(Hash.GET_MODEL_DIMENSIONS, vehicle.Model.Hash, outMin, outMax);
                Vector3 minimumVector = outMax.GetResult<Vector3>();
                Vector3 maximumVector = outMin.GetResult<Vector3>(); //Why is this inverted?

                float L = 0f;
                bool left = false;
                // Walks Y from 0.6 inside the larger corner down to 0.6 inside the smaller one in
                // 0.2 steps. For Y bounds of 2.5 and -2.5 it covers 1.9 down to just above -1.9,
                // about 19 passes, placing four props per pass.
                for (float z = minimumVector.Y - 0.6f; z > maximumVector.Y + 0.6f; z -= 0.2f)
                {
                    //Rear Right
                    Vector3 test1 = vehicle.GetOffsetInWorldCoords(new GTA.Math.Vector3(maximumVector.X + 1.95f + L, z, maximumVector.Z + 0.6f));
                    // Converts the world point back into an offset local to the vehicle, which
                    // AttachTo needs as its position.
                    Vector3 testrot1 = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, test1.X, test1.Y, test1.Z);
                    Prop spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, GTA.Math.Vector3.Zero);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, new GTA.Math.Vector3(0f, 180f, 0f));

                    //Rear Left
                    Vector3 test = vehicle.GetOffsetInWorldCoords(new GTA.Math.Vector3(minimumVector.X - 1.95f + L, z, maximumVector.Z + 0.6f));
                    // Same placement on the other side, using the larger corner's X minus 1.95.
                    Vector3 testrot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, test.X, test.Y, test.Z);
                    Prop spikedummy = World.CreateProp(spikeProp, test, false, false);
                    spikedummy.AttachTo(vehicle, -1, testrot, GTA.Math.Vector3.Zero);
                    spikedummy = World.CreateProp(spikeProp, test, false, false);
                    spikedummy.AttachTo(vehicle, -1, testrot, new GTA.Math.Vector3(0f, 180f, 0f));

                    if (!left && L > 0 && L < 0.5f)
                    {
                        L = L + 0.1f;
                    }
                    else
                    {
                        left = true;
                    }
                }

                //Front
                for (float z2 = minimumVector.X - 0.4f; z2 > maximumVector.X + 0.4f; z2 -= 0.2f)
                {
                    // Right
                    Vector3 test1 = vehicle.GetOffsetInWorldCoords(new GTA.Math.Vector3(z2, maximumVector.Y + 5f + L, maximumVector.Z + 0.65f));
                    Vector3 testrot1 = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, test1.X, test1.Y, test1.Z);
                    Prop spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, GTA.Math.Vector3.Zero);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, new GTA.Math.Vector3(0f, 180f, 0f));

                    //left
                    test1 = vehicle.GetOffsetInWorldCoords(new GTA.Math.Vector3(z2, maximumVector.Y + 5.1f + L, maximumVector.Z + 0.45f));
                    testrot1 = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, test1.X, test1.Y, test1.Z);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, GTA.Math.Vector3.Zero);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, new GTA.Math.Vector3(0f, 180f, 0f));

                    //middle
                    test1 = vehicle.GetOffsetInWorldCoords(new GTA.Math.Vector3(z2, maximumVector.Y + 5f + L, maximumVector.Z + 0.25f));
                    testrot1 = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, test1.X, test1.Y, test1.Z);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, GTA.Math.Vector3.Zero);
                    spikedummy1 = World.CreateProp(spikeProp, test1, false, false);
                    spikedummy1.AttachTo(vehicle, -1, testrot1, new GTA.Math.Vector3(0f, 180f, 0f));
 
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Camo components set a tint index and report whether reading it back matches. Every other
        /// component is mapped from the held weapon's type to one component hash, then given, and
        /// the result is whether the ped has it afterwards. A pairing with no mapping leaves the
        /// hash as None.
        /// </summary>
        public bool GiveWeaponComponent (WeaponComponent component)
        {
            var componentHash = WeaponComponentHash.None;

            var currentWeapon = Game.Player.Character.Weapons.Current;
            var type = Helpers.GetWeaponType(currentWeapon);

            switch (component)
            {
                case WeaponComponent.ArmyCamo:
                case WeaponComponent.GoldCamo:
                case WeaponComponent.GreenCamo:
                case WeaponComponent.LSPDCamo:
                case WeaponComponent.OrangeCamo:
                case WeaponComponent.PinkCamo:
                case WeaponComponent.PlatinumCamo:
                    // The component's enum value is used directly as the tint index.
                    Function.Call(Hash.SET_PED_WEAPON_TINT_INDEX, Ped.Handle, (int) currentWeapon.Hash, (int) component);

                    if (Function.Call<int>(Hash.GET_PED_WEAPON_TINT_INDEX, Ped.Handle, (int) currentWeapon.Hash) == (int) component)
                    {
                        return true;
                    }
                    return false;
                default:
                    break;
            }

            if (type == WeaponType.Pistol)
            {
                // The SNS pistol gets its own clip, and every other pistol gets the heavy pistol
                // clip.
                if (component == WeaponComponent.ExtendedClip)
                {
                    if (currentWeapon.Hash == WeaponHash.SNSPistol)
                        componentHash = WeaponComponentHash.SNSPistolClip1;
                    else if (currentWeapon.Hash == WeaponHash.HeavyPistol
                    ) componentHash = WeaponComponentHash.HeavyPistolClip1;
                    else componentHash = WeaponComponentHash.HeavyPistolClip1;
                }
                else if (component == WeaponComponent.Flashlight)
                {
                    componentHash = WeaponComponentHash.PistolFlashlight;
                }
                else if (component == WeaponComponent.Supressor)
                {
                    componentHash = WeaponComponentHash.PistolSupressor;
                }
            }
            else if (type == WeaponType.Carbine)
            {
                if (component == WeaponComponent.Flashlight)
                {
                    componentHash = WeaponComponentHash.AssaultRifleFlashlight;
                }
                else if (component == WeaponComponent.ExtendedClip)
                {
                    componentHash = WeaponComponentHash.SpecialCarbineClip1;
                }
                else if (component == WeaponComponent.Scope)
                {
                    componentHash = WeaponComponentHash.MediumScope;
                }
                else if (component == WeaponComponent.Supressor)
                {
                    componentHash = WeaponComponentHash.AssaultRifleSupressor;
                }
                else if (component == WeaponComponent.Grip)
                {
                    componentHash = WeaponComponentHash.AssaultRifleGrip;
                }
            }
            else if (type == WeaponType.Rifle 
                || type == WeaponType.SMG 
                || type == WeaponType.Shotgun 
                || type == WeaponType.MG)
            {
                if (component == WeaponComponent.ExtendedClip)
                {
                    componentHash = WeaponComponentHash.SpecialCarbineClip1;
                }
                else if (component == WeaponComponent.Flashlight)
                {
                    componentHash = WeaponComponentHash.AssaultRifleFlashlight;
                }
                else if (component == WeaponComponent.Supressor)
                {
                    // The pump shotgun gets its own suppressor hash, and the other weapons in this
                    // group share the assault rifle one.
                    if (currentWeapon.Hash == WeaponHash.PumpShotgun)
                        componentHash = WeaponComponentHash.UnknownSupressor;
                    else componentHash = WeaponComponentHash.AssaultRifleSupressor; 
                }
                else if (component == WeaponComponent.Grip)
                {
                    componentHash = WeaponComponentHash.AssaultRifleGrip;
                }
                else if (component == WeaponComponent.Scope)
                {
                    // Scope size depends on the exact weapon, and any weapon not listed keeps the
                    // None hash.
                    if (currentWeapon.Hash == WeaponHash.AdvancedRifle)
                        componentHash = WeaponComponentHash.SmallScope;
                    else if (currentWeapon.Hash == WeaponHash.MG || currentWeapon.Hash == WeaponHash.CombatMG)
                        componentHash = WeaponComponentHash.MediumScope;
                    else if (currentWeapon.Hash == WeaponHash.MarksmanRifle)
                        componentHash = WeaponComponentHash.LargeScope;
                    else if (currentWeapon.Hash == WeaponHash.AssaultRifle || currentWeapon.Hash == WeaponHash.AssaultSMG)
                        componentHash = WeaponComponentHash.MacroScope; 
                }
            }
            else if (type == WeaponType.Sniper)
            {
                if (component == WeaponComponent.Supressor)
                {
                    componentHash = WeaponComponentHash.AssaultRifleSupressor2;
                }
                else if (component == WeaponComponent.Scope)
                {
                    componentHash = WeaponComponentHash.LargeScope;
                }
            }

            Function.Call(Hash.GIVE_WEAPON_COMPONENT_TO_PED, Ped.Handle, (int) currentWeapon.Hash, (int) componentHash);
            if(Function.Call<bool>(Hash.HAS_PED_GOT_WEAPON_COMPONENT, Ped.Handle, (int) currentWeapon.Hash, (int)componentHash))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Starts from an empty inventory. The musket and then the pistol are given last with equip
        /// set, so the pistol ends up held. Each amount is a percentage of max ammo and applies to
        /// whichever weapon is current at that moment.
        /// </summary>
        public void InitializeWeaponLoadout ()
        {
            _ped.Weapons.RemoveAll();

            GiveWeapon(WeaponHash.Grenade, 2);
            GiveWeapon(WeaponHash.Crowbar, 100);
            GiveWeapon(WeaponHash.Bat, 100);
            GiveWeapon(WeaponHash.Hatchet, 100);
            GiveWeapon(WeaponHash.Musket, 1, true);
            GiveWeapon(WeaponHash.Pistol, 5, true);
        }

        /// <summary>
        /// Records the held weapon once, keyed by hash, so repeated calls add no duplicates. The
        /// ammo stored is the count at first sighting.
        /// </summary>
        public void UpdateStatus ()
        {
            var current = _weapons.Any(item => item.Key == _ped.Weapons.Current.Hash);
            if (current == false)
            {
                _weapons.Add(new KeyValuePair<WeaponHash, int>(_ped.Weapons.Current.Hash, _ped.Weapons.Current.Ammo));
            }
        }
        #endregion
    }
}
