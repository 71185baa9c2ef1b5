/*
 * Holds one game character's state in the script (money balance, kill and headshot counters,
 * damage proofs and a list of weapons with ammo) and applies rewards to it. Both constructors wrap
 * a ped and put it in the script's player relationship group. The counters change only through the
 * add, remove and reset methods. Weapon grants go through GiveWeapon, which hands ammo out through
 * GiveAmmo and then records the result in the weapon list. Other rewards spawn world objects: an
 * airdrop jet, a missile routine, spike-tyre props attached to the current vehicle, and weapon
 * attachments applied through raw native calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptBase.GameObjects;
using ScriptBase.GameManagement;
using ScriptBase.Enums;
using GTA;
using GTA.Native;
using GTA.Math;

namespace ScriptBase.GameEntities
{
    public class Player
    {
        #region 變數設定值
        /// <summary>
        /// The wrapped game ped; every native call in this class takes its handle.
        /// </summary>
        private Ped _ped;

        private GTA.Model _model;

        private int _balance;

        private int _kills;

        private int _headshots;

        /// <summary>
        /// Created for the ped in each constructor; SetDamageProofs replaces the reference, and
        /// GiveMissile passes it back in unchanged.
        /// </summary>
        private DamageProofs _proofs;

        /// <summary>
        /// Pairs of weapon hash and the ammo count read at the moment the entry was added; later
        /// firing does not update the stored count.
        /// </summary>
        private List<KeyValuePair<WeaponHash, int>> _weapons;
        #endregion

        #region 建構子
        public Ped Ped
        {
            get
            {
                return _ped;
            }
            set
            {
                _ped = value;
            }
        }

        public GTA.Model Model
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

        /// <summary>
        /// Balance is set to zero explicitly, while kills and headshots start at the int default of
        /// zero.
        /// </summary>
        public Player(Ped ped)
        {
            _ped = ped;
            _model = _ped.Model;
            _balance = 0;
            _proofs = new DamageProofs(_ped);
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
            _ped.RelationshipGroup = ScriptBase.PlayerRelationshipGroup;
        }

        /// <summary>
        /// Builds the same state as the Ped overload, but first wraps a raw native handle in a new
        /// Ped.
        /// </summary>
        public Player(int pedHandle)
        {
            _ped = new Ped(pedHandle);
            _model = _ped.Model;
            _balance = 0;
            _proofs = new DamageProofs(_ped);
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
            _ped.RelationshipGroup = ScriptBase.PlayerRelationshipGroup;
        }

        public void RegisterKill()
        {
            _kills++;
        }

        public void AddToBalance(int amount)
        {
            _balance += amount;
        }

        public void RemoveFromBalance(int amount)
        {
            // Nothing stops the balance from going below zero; subtracting 50 from 30 leaves -20.
            _balance -= amount;
        }

        public void AddToKills(int amount)
        {
            _kills += amount;
        }

        public void RemoveFromKills(int amount)
        {
            _kills -= amount;
        }

        public void AddToHeadshots(int amount)
        {
            _headshots += amount;
        }

        public void RemoveFromHeadshots(int amount)
        {
            _headshots -= amount;
        }

        public void ClearBalance()
        {
            _balance = 0;
        }

        public void GiveHealth(int percentage)
        {
            // Adds the value straight to the ped's health points; it is not scaled against maximum
            // health.
            _ped.Health += percentage;
        }

        /// <summary>
        /// Clears counters and the tracked weapon list only; the ped's real weapons, its health and
        /// the damage proofs are left as they are.
        /// </summary>
        public void Reset()
        {
            _balance = 0;
            _kills = 0;
            _headshots = 0;
            _weapons = new List<KeyValuePair<WeaponHash, int>>();
        }

        public void SetDamageProofs(DamageProofs proofs, bool value = true)
        {
            _proofs = proofs;
        }

        /// <summary>
        /// The weapon is handed over with zero ammo, and GiveAmmo then adds a share of the maximum.
        /// The stored entry takes its ammo count from the returned Weapon after that top-up.
        /// </summary>
        public void GiveWeapon(WeaponHash weapon, int percentage, bool equip = false)
        {
            Weapon drop = _ped.Weapons.Give(weapon, 0, true, equip);
            GiveAmmo(percentage);
            _weapons.Add(new KeyValuePair<WeaponHash, int>(drop.Hash, drop.Ammo));
        }

        /// <summary>
        /// Works on the ped's currently selected weapon. Integer math truncates: a maximum of 250
        /// at 5 percent gives 1250 / 100 = 12 rounds.
        /// </summary>
        public void GiveAmmo(int percentage = 100)
        {
            OutputArgument maxAmmo = new OutputArgument();
            // GET_MAX_AMMO writes the maximum through the output argument, which is read back on
            // the next line.
            Function.Call(Hash.GET_MAX_AMMO, _ped.Handle, (int)_ped.Weapons.Current.Hash, maxAmmo);
            int ammo = (maxAmmo.GetResult<int>() * percentage) / 100;
            int ammoInClip = Function.Call<int>(Hash.GET_AMMO_IN_PED_WEAPON, _ped.Handle, (int)_ped.Weapons.Current.Hash);
            // The ammo already in the weapon is added to the new share, and the total is written
            // as the ped's ammo for that weapon's ammo type.
            Function.Call(Hash.SET_PED_AMMO_BY_TYPE, _ped.Handle, Function.Call<int>(Hash.GET_PED_AMMO_TYPE_FROM_WEAPON, _ped.Handle, (int)_ped.Weapons.Current.Hash), ammoInClip + ammo);
        }

        public void GiveAirdrop()
        {
            // The jet's start point comes from the main game character's position, not from _ped;
            // the drop target is 50 units above _ped.
            var pos = Scripts.GetRandomPositionFromEntity(Game.Player.Character);
            var posabove = _ped.Position + new Vector3(0, 0, 50f);
            var type = Utils.GetRandomItem<LootType>(LootType.Armour);
            // The jet starts 250 units above the random point and flies toward the target above
            // the ped, carrying a single randomly picked loot item.
            var jet = new AmbientJet(pos + new Vector3(0, 0, 250), posabove);
            jet.SetupAirdropInventory(new List<Loot> { new Loot(type) });
            jet.Airdrop.Purchased = true;
        }

        public void GiveMissile()
        {
            // Passes the current proofs back in, so the stored value stays the same before the
            // missile routine starts.
            SetDamageProofs(_proofs);
            Missile missile = new Missile();
            missile.BeginRoutine();
        }

        /// <summary>
        /// Returns false when the ped is not in a vehicle, or when a spike tyre is already nearby;
        /// otherwise it attaches rows of spike-tyre props to the vehicle and returns true.
        /// </summary>
        public bool GiveVehicleArmour()
        {
            if (_ped.IsInVehicle())
            {
                // Any spike-tyre prop within 5 units counts as an earlier upgrade, even one that
                // is not attached to this vehicle.
                var props = World.GetNearbyProps(_ped.Position, 5);
                var hashes = props.Select(x => x.Model.Hash);
                if (hashes.Contains(new Model("prop_tyre_spike_01").Hash))
                {
                    UI.Notify("Upgrade already added.");
                    return false;
                }
                // The vehicle comes from the main game character, while the in-vehicle check above
                // used _ped.
                Vehicle vehicle = Game.Player.Character.CurrentVehicle;
                Model spikeTire = new Model("prop_tyre_spike_01");
                // Waits at most 1000 ms for the model to load before props are spawned from it.
                if (!spikeTire.IsLoaded || !spikeTire.IsInCdImage)
                    spikeTire.Request(1000);

                OutputArgument minDim = new OutputArgument();
                OutputArgument maxDim = new OutputArgument();

                // Gets the model's local bounding box; the placement loops below position every
                // prop from its min and max corners.
                Function.Call(Hash.GET_MODEL_DIMENSIONS, vehicle.Model.Hash, minDim, maxDim);

                Vector3 modelMaxDim = maxDim.GetResult<Vector3>();
                Vector3 modelMinDim = minDim.GetResult<Vector3>();

                float offset = 0;
                bool done = false;

                // Walks along the vehicle's length (local Y) in 0.2 steps, keeping 0.6 clear of
                // each end. For a Y range of -2.5 to 2.5 this runs from 1.9 down to -1.7, which is
                // 19 steps with four props each. Float steps can add or drop one step at the end.
                for (float spikeHeight = modelMaxDim.Y - 0.6f; spikeHeight > modelMinDim.Y + 0.6f; spikeHeight -= 0.2f)
                {
                    //Right
                    Vector3 workOutPos = vehicle.GetOffsetInWorldCoords(new Vector3(modelMinDim.X + 1.95f + offset, spikeHeight, modelMinDim.Z + 0.6f));
                    // Converts the world point back to a vehicle-local offset. AttachTo uses it as
                    // the position, with bone -1 meaning the entity root, and the last argument is
                    // the rotation.
                    Vector3 workOutRot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, workOutPos.X, workOutPos.Y, workOutPos.Z);
                    Prop tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, Vector3.Zero);

                    //Why not another, may look cooler :)
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    // The duplicate prop sits at the same spot, turned 180 degrees about the Y
                    // axis.
                    tire.AttachTo(vehicle, -1, workOutRot, new Vector3(0, 180, 0));

                    //////LEFT
                    workOutPos = vehicle.GetOffsetInWorldCoords(new Vector3(modelMaxDim.X - 1.95f + offset, spikeHeight, modelMinDim.Z + 0.6f));
                    workOutRot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, workOutPos.X, workOutPos.Y, workOutPos.Z);
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, Vector3.Zero);

                    //Why not another, may look cooler :)
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, new Vector3(0, 180, 0));

                    // Decides whether offset, which feeds the X position of both side rows and the
                    // Y position of the front rows, goes up or down by 0.1 on the next step.
                    if (!done && offset > 0 && offset < 0.5f)
                    {
                        offset += 0.1f;
                    }
                    else
                    {
                        done = true;
                    }

                    if (done && offset > 0 && offset < 0.5f)
                    {
                        offset -= 0.1f;
                    }
                }
                //Front
                for (float spikeDepth = modelMaxDim.X - 0.4f; spikeDepth > modelMinDim.X + 0.4f; spikeDepth -= 0.2f)
                {
                    //Top
                    Vector3 workOutPos = vehicle.GetOffsetInWorldCoords(new Vector3(spikeDepth, modelMinDim.Y + 5f + offset, modelMinDim.Z + 0.65f));
                    Vector3 workOutRot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, workOutPos.X, workOutPos.Y, workOutPos.Z);
                    Prop tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, Vector3.Zero);

                    //Why not another, may look cooler :)
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, new Vector3(0, 180, 0));

                    ///Mid
                    workOutPos = vehicle.GetOffsetInWorldCoords(new Vector3(spikeDepth, modelMinDim.Y + 5.1f + offset, modelMinDim.Z + 0.45f));
                    workOutRot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, workOutPos.X, workOutPos.Y, workOutPos.Z);
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, Vector3.Zero);

                    //Why not another, may look cooler :)
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, new Vector3(0, 180, 0));


                    /// Bottom
                    workOutPos = vehicle.GetOffsetInWorldCoords(new Vector3(spikeDepth, modelMinDim.Y + 5f + offset, modelMinDim.Z + 0.25f));
                    workOutRot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, vehicle.Handle, workOutPos.X, workOutPos.Y, workOutPos.Z);
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, Vector3.Zero);

                    //Why not another, may look cooler :)
                    tire = World.CreateProp(spikeTire, workOutPos, false, false);
                    tire.AttachTo(vehicle, -1, workOutRot, new Vector3(0, 180, 0));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The weapon is read from the main game character, but the native calls pass _ped's
        /// handle. The return value comes from the native read-back after applying the component,
        /// not from the mapping step.
        /// </summary>
        public bool GiveWeaponComponent(WeaponComponent component)
        {
            WeaponComponentHash hash = WeaponComponentHash.None;
            Weapon weapon = Game.Player.Character.Weapons.Current;
            WeaponType type = Helpers.GetWeaponType(weapon);
            if (component == WeaponComponent.ArmyCamo ||
                component == WeaponComponent.GoldCamo ||
                component == WeaponComponent.GreenCamo ||
                component == WeaponComponent.LSPDCamo ||
                component == WeaponComponent.OrangeCamo ||
                component == WeaponComponent.PinkCamo ||
                component == WeaponComponent.PlatinumCamo)
            {
                // Camo values are cast straight to int and passed to this raw-hash native, with no
                // WeaponComponentHash lookup.
                Function.Call((Hash)0x50969B9B89ED5738, _ped.Handle, (int)weapon.Hash, (int)component);
                // Success means the value read back for this ped and weapon equals the requested
                // camo value.
                if (Function.Call<int>((Hash)0x2B9EEDC07BD06B9F, _ped.Handle, (int)weapon.Hash) == (int)component)
                    return true;
                else
                    return false;
            }
            else
            {
                // Maps the requested component to a concrete hash by weapon class. A combination
                // with no mapping leaves the hash as None, and None is still passed to the natives
                // below.
                if (type == WeaponType.Pistol)
                {
                    if (component == WeaponComponent.ExtendedClip)
                    {
                        // Only the SNS pistol gets its own clip; the heavy pistol and every other
                        // pistol get the heavy pistol clip hash.
                        if (weapon.Hash == WeaponHash.SNSPistol)
                        {
                            hash = WeaponComponentHash.SNSPistolClip1;
                        }
                        else if (weapon.Hash == WeaponHash.HeavyPistol)
                        {
                            hash = WeaponComponentHash.HeavyPistolClip1;
                        }
                        else
                            hash = WeaponComponentHash.HeavyPistolClip1;
                    }
                    else if (component == WeaponComponent.Flashlight)
                    {
                        hash = WeaponComponentHash.PistolFlashlight;
                    }
                    else if (component == WeaponComponent.Supressor)
                    {
                        hash = WeaponComponentHash.PistolSupressor;
                    }
                }
                else if (type == WeaponType.Carbine)
                {
                    if (component == WeaponComponent.Flashlight)
                    {
                        hash = WeaponComponentHash.AssaultRifleFlashlight;
                    }
                    else if (component == WeaponComponent.ExtendedClip)
                    {
                        hash = WeaponComponentHash.SpecialCarbineClip1;
                    }
                    else if (component == WeaponComponent.Scope)
                    {
                        hash = WeaponComponentHash.MediumScope;
                    }
                    else if (component == WeaponComponent.Supressor)
                    {
                        hash = WeaponComponentHash.AssaultRifleSupressor;
                    }
                    else if (component == WeaponComponent.Grip)
                    {
                        hash = WeaponComponentHash.AssaultRifleGrip;
                    }
                }
                else if (type == WeaponType.Rifle || type == WeaponType.SMG || type == WeaponType.Shotgun || type == WeaponType.MG)
                {
                    if (component == WeaponComponent.ExtendedClip)
                    {
                        hash = WeaponComponentHash.SpecialCarbineClip1;
                    }
                    else if (component == WeaponComponent.Flashlight)
                    {
                        hash = WeaponComponentHash.AssaultRifleFlashlight;
                    }
                    else if (component == WeaponComponent.Supressor)
                    {
                        // The pump shotgun is the only weapon in this group that gets a different
                        // suppressor hash.
                        if (weapon.Hash == WeaponHash.PumpShotgun)
                            hash = WeaponComponentHash.UnknownSupressor;
                        else
                            hash = WeaponComponentHash.AssaultRifleSupressor;
                    }
                    else if (component == WeaponComponent.Grip)
                    {
                        hash = WeaponComponentHash.AssaultRifleGrip;
                    }
                    else if (component == WeaponComponent.Scope)
                    {
                        // Only the listed weapons get a scope hash; any other weapon in this group
                        // keeps None.
                        if (weapon.Hash == WeaponHash.AdvancedRifle)
                            hash = WeaponComponentHash.SmallScope;
                        else if (weapon.Hash == WeaponHash.MG || weapon.Hash == WeaponHash.CombatMG)
                            hash = WeaponComponentHash.MediumScope;
                        else if (weapon.Hash == WeaponHash.MarksmanRifle)
                            hash = WeaponComponentHash.LargeScope;
                        else if (weapon.Hash == WeaponHash.AssaultRifle || weapon.Hash == WeaponHash.AssaultSMG)
                            hash = WeaponComponentHash.MacroScope;
                    }
                }
                else if (type == WeaponType.Sniper)
                {
                    if (component == WeaponComponent.Supressor)
                    {
                        hash = WeaponComponentHash.AssaultRifleSupressor2;
                    }
                    else if (component == WeaponComponent.Scope)
                    {
                        hash = WeaponComponentHash.LargeScope;
                    }
                }

                // Applies the chosen hash, then the boolean check on the next line decides the
                // return value.
                Function.Call((Hash)0xD966D51AA5B28BB9, _ped.Handle, (int)weapon.Hash, (int)hash);
                if (Function.Call<bool>((Hash)0xC593212475FAE340, _ped.Handle, (int)weapon.Hash, (int)hash))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Strips every weapon from the ped first, then grants six. The musket and pistol are
        /// equipped, and the pistol is granted last. The second argument is a percentage of the
        /// maximum ammo, so the grenade gets 2 percent.
        /// </summary>
        public void InitializeWeaponLoadout()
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
        /// Adds the currently held weapon to the list if its hash is not there yet. Only this
        /// method checks for an existing entry, so an entry already present keeps its old ammo
        /// count.
        /// </summary>
        public void UpdateStatus()
        {
            if (!_weapons.Any(item => item.Key == _ped.Weapons.Current.Hash))
            {
                _weapons.Add(new KeyValuePair<WeaponHash, int>(_ped.Weapons.Current.Hash, _ped.Weapons.Current.Ammo));
            }
        }
        #endregion
    }
}
