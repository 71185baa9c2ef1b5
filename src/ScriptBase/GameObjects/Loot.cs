/*
 * Spawns one weapon, ammo, armour, health or scripted-ammo pickup chosen by a LootType, and
 * expires it over time. The constructor sets up a ten-step countdown; Create records the spawn time.
 * Create builds the matching Pickup at a position and rotation and registers the loot in
 * ObjectManager.SpawnedLoot. UpdateStatus is then called repeatedly: an uncollected pickup is
 * removed once it has lived past PickupTimeout, while a collected scripted pickup keeps running
 * its script until its countdown runs out. The out flag tells the caller when to drop the loot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GTA;
using GTA.Math;
using GTA.Native;
using Keys = GTA.Control;

using ScriptBase.Enums;
using static ScriptBase.Helpers;
using ScriptBase.Pickups;
using ScriptBase.Structs;
using ScriptBase.UIManagement;
using UIText = ScriptBase.UIManagement.UIText;

namespace ScriptBase.GameObjects
{
    public class Loot
    {
        #region Members & Labels

        /// <summary>
        /// Both limits are compared with _aliveTime, a difference of Game.GameTime values.
        /// PickupTimeout limits an uncollected pickup; ScriptTimeout delays the countdown of a
        /// collected scripted one.
        /// </summary>
        const int PickupTimeout = 40000;
        const int ScriptTimeout = 50000;
        /// <summary>
        /// Fixed at construction and read only by the switch in Create.
        /// </summary>
        LootType _type;
        Pickup _pickupObject;
        /// <summary>
        /// Recomputed only at the end of UpdateStatus, so calls that return early leave it at its
        /// previous value.
        /// </summary>
        int _aliveTime;
        /// <summary>
        /// Taken in Create, when the pickup appears, so age counts from then.
        /// </summary>
        int _spawnTime;
        /// <summary>
        /// Drives the expiry countdown after collection; _scrTimerCountdown holds how many steps
        /// remain before the loot is reported gone.
        /// </summary>
        Timer _scrTimer;
        int _scrTimerCountdown;
        bool _pickedUp;

        #endregion

        #region Easy Get

        public LootType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Settable from outside, so a caller can replace the pickup that UpdateStatus checks and
        /// removes.
        /// </summary>
        public Pickup PickupObject
        {
            get
            {
                return _pickupObject;
            }
            set
            {
                _pickupObject = value;
            }
        }

        /// <summary>
        /// Gives the age as of the last UpdateStatus call that did not return early, not the
        /// current age.
        /// </summary>
        public int AliveTime
        {
            get
            {
                return _aliveTime;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// _pickupObject stays null until Create runs, and UpdateStatus calls methods on it, so
        /// Create must come first.
        /// </summary>
        public Loot (LootType type)
        {
            _type = type;
            _pickupObject = null;
            _aliveTime = 0;

            // The timer gets 1000 and the countdown starts at 10; the countdown only moves once
            // UpdateStatus has started the timer.
            _scrTimer = new Timer(1000);
            _scrTimerCountdown = 10;
        }

        #endregion

        #region Create Pickup

        /// <summary>
        /// The switch yields two kinds of pickup. Plain weapon, ammo, armour and health types use a
        /// built-in PickupType with no model, Rotate style and no script. The special ammo types
        /// use the BirdCrap type with an explicit prop model, Ambient style and a PickupThink
        /// script. Every case sets Value to 0 and passes the given position and rotation through.
        /// </summary>
        public void Create(Vector3 position, Vector3 rotation)
        {
            _spawnTime = Game.GameTime;
            switch (_type)
            {
                case LootType.Ammo:
                    _pickupObject = new Pickup(new PickupInfo()
                    {
                        FriendlyName = "Ammo",
                        Model = null,
                        Type = PickupType.WeaponsAmmo,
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
                        Type = PickupType.WeaponAppPistol,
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
                        Type = PickupType.ArmorStandard,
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
                        Type = PickupType.WeaponMg,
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
                        Type = PickupType.WeaponMicroSmg,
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
                        Type = PickupType.WeaponCombatMg,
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
                        Type = PickupType.BirdCrap,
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
                        Type = PickupType.BirdCrap,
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
                        Type = PickupType.BirdCrap,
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
                        Type = PickupType.BirdCrap,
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
                        Type = PickupType.BirdCrap,
                        Style = PickupStyle.Ambient,
                        Position = position,
                        Rotation = rotation,
                        Script = PickupThink.VanishingAmmo,
                        Value = 0
                    });
                    break;
                // A LootType without a case here throws ArgumentException before anything is
                // registered in ObjectManager.
                default:
                    throw new ArgumentException("type: Not a valid type.");
            }

            // Runs for every type after the switch, then adds this loot to
            // ObjectManager.SpawnedLoot; a throw above skips both.
            Function.Call(Hash.SET_PICKUP_OBJECT_COLLECTABLE_IN_SHOP, _pickupObject.Handle);
            ObjectManager.SpawnedLoot.Add(this);
        }

        #endregion

        #region Loop Method

        /// <summary>
        /// Sets itemExists false when the loot should be dropped: a collected pickup with no
        /// script, a collected scripted pickup whose countdown has run out, or an uncollected
        /// pickup older than PickupTimeout. In every other case it updates _aliveTime and sets
        /// itemExists true.
        /// </summary>
        public void UpdateStatus(out bool itemExists)
        {
            #region Check if object exists
            // Exists being false is taken as collection by the player; the notification runs on
            // the first call that sees it.
            if (_pickupObject.Exists() == false)
            {
                if (!_pickedUp) UI.Notify("+" + _pickupObject.FriendlyName);
                _pickedUp = true;

                // If it doesn't have a script, stop here as pickups without scripts only have one state.
                if (_pickupObject.UseScript == false)
                {
                    itemExists = false;
                    return;
                }

                // Think is called on every update after collection, so the scripted effect keeps
                // applying until the countdown ends.
                _pickupObject.Think();

                // Once the script timeout has passed, count down and then remove the pickup.
                if (_aliveTime > ScriptTimeout && _scrTimer.Enabled == false)
                {
                    // Taken on the first update after _aliveTime passes 50000 while the timer is
                    // off; once the timer reports Enabled, later updates go to the else branch
                    // instead.
                    _scrTimer.Start();
                }
                else if (_scrTimer.Enabled == true)
                {
                    // Checked before a step is taken, so after the tenth decrement the following
                    // update returns itemExists false; the ten steps show the values 9 down to 0.
                    if (_scrTimerCountdown < 1)
                    {
                        itemExists = false;
                        return;
                    }

                    // Each time GameTime passes the timer's Waiter, the timer is reset, one step
                    // is taken and the remaining count is appended to the on-screen text in green.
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
                // Else if the pickup timeout has passed, remove pickup.
                if (_aliveTime > PickupTimeout)
                {
                    if (_pickupObject.Exists())
                    {
                        UI.Notify("Loot Expired");
                        UIText.Clear();
                    }

                    // Removes the uncollected pickup once the stored age exceeds 40000; e.g. if
                    // one update stored _aliveTime as 40016, the next update removes it and
                    // reports itemExists false.
                    _pickupObject.Remove();
                    itemExists = false;
                    return;
                }
            }
            #endregion

            // Age is measured from Create; e.g. created at GameTime 5000 and updated at 47000
            // gives 42000, past PickupTimeout.
            _aliveTime = Game.GameTime - _spawnTime;
            itemExists = true;
        }

        #endregion
    }
}
