/*
 * Wraps one loot pickup from creation to removal. Create maps the LootType to a PickupInfo, builds
 * the Pickup, runs a native on its handle and registers the instance in GameObjects.SpawnedLoot.
 * After that, UpdateStatus is called repeatedly and the entry is dropped once it reports
 * itemExists as false. Plain pickups end when collected or after PickupTimeout. Scripted ones keep
 * running their think routine after collection until a ten-step countdown, begun past
 * ScriptTimeout, runs out. Age is counted from construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using GTAV_Zombie.Enums;
using GTAV_Zombie.Structs;

namespace GTAV_Zombie
{
    public class Loot
    {
        private const int PickupTimeout = 40000;
        /// <summary>
        /// Scripted loot gets 10000 more than the uncollected limit before its countdown may begin:
        /// 40000 + 10000 = 50000.
        /// </summary>
        private const int ScriptTimeout = PickupTimeout + 10000;

        private LootType _type;

        private Pickup _pickupObject;

        /// <summary>
        /// Refreshed only at the end of UpdateStatus calls that keep the item, so the checks within
        /// a call use the age from the previous call.
        /// </summary>
        private int _aliveTime;

        /// <summary>
        /// Taken in the constructor, not in Create, so any delay before Create counts toward both
        /// timeouts.
        /// </summary>
        private int _spawnTime;

        /// <summary>
        /// Its Waiter is compared with Game.GameTime, and it is reset after each countdown step, so
        /// every step waits for a fresh timer period.
        /// </summary>
        private Timer _scrTimer;

        /// <summary>
        /// Steps left once the countdown has begun; removal happens on the first call that finds it
        /// below 1, so starting at 10 gives ten steps.
        /// </summary>
        private int _scrTimerCountdown;

        /// <summary>
        /// Keeps the pickup notification to a single one, because the pickup stays absent on every
        /// later call while its script runs.
        /// </summary>
        private bool _pickedUp;

        public LootType Type
        {
            get { return _type; }
        }

        public Pickup PickupObject
        {
            get { return _pickupObject; }
            set { _pickupObject = value; }
        }

        public int AliveTime
        {
            get { return _aliveTime; }
        }

        /// <summary>
        /// Only stores the type and start time; no game object exists until Create runs, and
        /// UpdateStatus reads _pickupObject, so Create must come first.
        /// </summary>
        public Loot(LootType type)
        {
            _type = type;
            _pickupObject = null;
            _spawnTime = Game.GameTime;
            _aliveTime = 0;

            // Script timer setup
            _scrTimer = new Timer(1000);
            _scrTimerCountdown = 10;
        }

        /// <summary>
        /// Ordinary weapons, ammo, health and armour use a matching game pickup type with the
        /// Rotate style and no script. The special ammo types instead use the money-bag pickup type
        /// with a custom prop model, the Ambient style and a PickupThink routine. Value is 0 in
        /// every case.
        /// </summary>
        public void Create(Vector3 position, Vector3 rotation)
        {
            switch (_type)
            {
                case LootType.Ammo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Ammo",
                        Model = null,
                        Type = PickupType.AmmoBulletMP,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.APPistol:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "AP Pistol",
                        Model = null,
                        Type = PickupType.WeaponAPPistol,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.Armour:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Armour",
                        Model = null,
                        Type = PickupType.Armour,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.CarbineRifle:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Carbine Rifle",
                        Model = null,
                        Type = PickupType.WeaponCarbineRifle,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.MachineGun:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Machine Gun",
                        Model = null,
                        Type = PickupType.WeaponGusenberg,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.MicroSMG:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Micro SMG",
                        Model = null,
                        Type = PickupType.WeaponMicroSMG,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.CombatMachineGun:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Combat MG",
                        Model = null,
                        Type = PickupType.WeaponCombatMG,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.CombatPistol:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Combat Pistol",
                        Model = null,
                        Type = PickupType.WeaponCombatPistol,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.ExplAmmo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Explosive Ammo",
                        Model = "prop_box_guncase_01a",
                        Type = PickupType.MoneyPaperBag,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.ExplosiveAmmo,
                        Value = 0
                    });
                    break;
                case LootType.FireAmmo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Fire Ammo",
                        Model = "prop_beach_fire",
                        Type = PickupType.MoneyPaperBag,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.FireAmmo,
                        Value = 0
                    });
                    break;
                case LootType.FireworkAmmo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Firework Ammo",
                        Model = "prop_box_ammo05b",
                        Type = PickupType.MoneyPaperBag,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.FireworkAmmo,
                        Value = 0
                    });
                    break;
                case LootType.Grenade:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Grenade",
                        Model = null,
                        Type = PickupType.WeaponGrenade,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.Health:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Health",
                        Model = null,
                        Type = PickupType.HealthStandard,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.Molotov:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Molotov",
                        Model = null,
                        Type = PickupType.WeaponMolotov,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.HeavySniper:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Heavy Sniper",
                        Model = null,
                        Type = PickupType.WeaponHeavySniper,
                        Style = PickupStyle.Rotate,
                        Position = position,
                        Rotation = rotation,
                        Script = null,
                        Value = 0
                    });
                    break;
                case LootType.InfiniteAmmo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Infinite Ammo",
                        Model = "prop_box_ammo04a",
                        Type = PickupType.MoneyPaperBag,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.InfiniteAmmo,
                        Value = 0
                    });
                    break;
                case LootType.VanishingAmmo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Vanishing Ammo",
                        Model = "prop_box_ammo05b",
                        Type = PickupType.MoneyPaperBag,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.VanishingAmmo,
                        Value = 0
                    });
                    break;
                // Throwing here leaves _pickupObject null and keeps the instance out of
                // SpawnedLoot.
                default:
                    throw new ArgumentException("type: Not a valid type.");
            }

            // After this native runs on the new handle, the instance joins the shared loot list;
            // each Create call adds it again, so calling twice registers it twice.
            Function.Call((Hash)0x58A850EAEE20FAA3, _pickupObject.Handle);
            GameObjects.SpawnedLoot.Add(this);
        }

        /// <summary>
        /// Tells the caller through itemExists whether to keep this entry; an absent pickup is
        /// treated as collected. Example, with a spawn at GameTime 100000: an uncollected pickup
        /// whose last call stored _aliveTime 40500 is removed and announced as expired. A collected
        /// scripted one starts its countdown on the first call where the stored age exceeds 50000.
        /// </summary>
        public void UpdateStatus(out bool itemExists)
        {
            if (_pickupObject.Exists() == false)
            {
                // Activate item by walking on it.
                if (!_pickedUp) UI.Notify("+" + _pickupObject.FriendlyName);
                _pickedUp = true;

                // Without a script nothing more happens after collection, so the entry ends here
                // before any think or timer step.
                if (_pickupObject.UseScript == false)
                {
                    itemExists = false;
                    return;
                }

                // Run think script.
                _pickupObject.Think();

                // When beyond this alive time, start script countdown.
                if (_aliveTime > ScriptTimeout && _scrTimer.Enabled == false)
                {
                    _scrTimer.Start();
                }
                // Update timed script and check if it is expired.
                else if (_scrTimer.Enabled == true)
                {
                    if (_scrTimerCountdown < 1)
                    {
                        // Remove object.
                        itemExists = false;
                        return;
                    }

                    // Each time GameTime passes Waiter, one step is taken and the remaining count
                    // is shown. After the tenth step it reads Expires: 0, and the next call
                    // removes the item.
                    if (Game.GameTime > _scrTimer.Waiter)
                    {
                        _scrTimer.Reset();
                        _scrTimerCountdown--;

                        UIText.Append($"{_pickupObject.FriendlyName} Expires: {_scrTimerCountdown}", "~g~");
                    }
                }
            }
            else
            {
                // Item still exists but has expired, delete it.
                if (_aliveTime > PickupTimeout)
                {
                    if (_pickupObject.Exists())
                    {
                        UI.Notify("Loot Expired");
                        UIText.Clear();
                    }

                    // Removes the world pickup before the caller drops the entry, so the prop does
                    // not stay behind.
                    _pickupObject.Remove();
                    itemExists = false;
                    return;
                }
            }

            // Update time since the item was spawned.
            _aliveTime = Game.GameTime - _spawnTime;
            itemExists = true;
        }
    }
}
