/*
 * Wraps one spawned zombie ped. A constructor builds the game ped through Create, which loads a
 * model, dresses the ped in SetupPed, scatters it near the requested position and sends it after
 * its target with BeginFightTask. After that, the owner calls Update once per tick. Update reports
 * a killing player through its out parameter, re-places a zombie after more than 5000 ticks, plays
 * the monologue clip and deals strength-based damage when in reach, and jumps the zombie ahead of
 * a fast vehicle. _tickCount, _fastMovement, _spawnTimer and _anim carry state between Update
 * calls, and Delete removes the ped.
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
    public class Zombie
    {
        /// <summary>
        /// Animation driver built with this instance and nine monologue clips. Update asks it
        /// whether to turn toward the target and whether the last clip needs replaying.
        /// </summary>
        private ZombieAnim _anim;
        private DamageProofs _proofs;
        private Ped _ped;
        /// <summary>
        /// The ped that Update chases and damages each tick. The property can swap it at any time.
        /// </summary>
        private Ped _target;
        /// <summary>
        /// Built with 8000. Only the vehicle branch of Update uses it, as a delay before the zombie
        /// is moved ahead of a fast target.
        /// </summary>
        private Timer _spawnTimer;

        private Vector3 _position;
        private WeaponHash _weapon;
        /// <summary>
        /// Counts Update calls since the last reset. Above 5000, the zombie is re-placed; a vehicle
        /// jump also resets it to zero.
        /// </summary>
        private int _tickCount;
        /// <summary>
        /// Added to the ped's health at creation and subtracted from the target's health on every
        /// qualifying hand contact.
        /// </summary>
        private int _strength;
        /// <summary>
        /// Result of the latest speed roll in BeginFightTask. Later GoToTarget calls reuse it so
        /// the zombie keeps the same movement mode.
        /// </summary>
        private bool _fastMovement;

        public Ped Ped
        {
            get { return _ped; }
            set { _ped = value; }
        }

        public Ped Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Reads the ped directly, so the constructor must have assigned _ped before this is used.
        /// </summary>
        public bool IsDead
        {
            get { return _ped.IsDead; }
        }

        /// <summary>
        /// Spawns an unarmed zombie with a random civilian model. Unlike the model overload, it
        /// also wraps the ped in DamageProofs.
        /// </summary>
        public Zombie(Ped target, Vector3 position, int strength)
        {
            _target = target;
            _position = position;
            _strength = strength;
            _fastMovement = false;
            _tickCount = 0;
            // Must be set before Create, because SetupPed reads _weapon to decide whether to arm
            // the ped.
            _weapon = WeaponHash.Unarmed;

            // Create also assigns _ped itself partway through, before SetupPed runs.
            _ped = Create(target, position, strength);
            _proofs = new DamageProofs(_ped);
            _ped.RelationshipGroup = GTAV_Zombie.ZombieRelationshipGroup;
            _spawnTimer = new Timer(8000);
            // Update checks the playback time of the last clip, iamundead_8, and replays it
            // directly, so that entry must stay in this list.
            _anim = new ZombieAnim(this, new List<AnimationArgs>
            {
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1a", animName = "iamundead_0"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1b", animName = "iamundead_1"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1c", animName = "iamundead_2"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1d", animName = "iamundead_3"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1e", animName = "iamundead_4"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1f", animName = "iamundead_5"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1g", animName = "iamundead_6"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1h", animName = "iamundead_7"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1i", animName = "iamundead_8"},
            });
        }

        public Zombie(Ped target, Vector3 position, int strength, PedHash model, WeaponHash weapon = WeaponHash.Unarmed)
        {
            _target = target;
            _position = position;
            _strength = strength;
            _fastMovement = false;
            _tickCount = 0;
            // Set before Create so that SetupPed can give this weapon to the new ped.
            _weapon = weapon;

            _ped = Create(target, position, strength, model);
            _ped.RelationshipGroup = GTAV_Zombie.ZombieRelationshipGroup;
            _spawnTimer = new Timer(8000);
            _anim = new ZombieAnim(this, new List<AnimationArgs>
            {
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1a", animName = "iamundead_0"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1b", animName = "iamundead_1"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1c", animName = "iamundead_2"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1d", animName = "iamundead_3"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1e", animName = "iamundead_4"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1f", animName = "iamundead_5"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1g", animName = "iamundead_6"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1h", animName = "iamundead_7"},
                new AnimationArgs {animDict = "special_ped@zombie@monologue_1@monologue_1i", animName = "iamundead_8"},
            });
        }

        /// <summary>
        /// Loads the model, spawns the ped hidden, applies SetupPed, and raises its health by
        /// strength. It then shifts the ped by a random whole offset on X and Y, shows it again,
        /// and starts the chase.
        /// </summary>
        private Ped Create(Ped target, Vector3 position, int strength, PedHash hash)
        {
            var model = new Model(hash);
            // Requests the model only when it is not already loaded, passing 1000 as the request
            // timeout.
            if (!model.IsLoaded)
                model.Request(1000);

            // _ped is assigned here, not just returned, because GiveAmmo inside SetupPed reads
            // _ped. The online-mode flag is passed to the native as an integer.
            var ped = _ped = Function.Call<Ped>(Hash.CREATE_PED, 27, model.Hash, position.X, position.Y, position.Z, 0,
                                                Convert.ToInt32(InitializeScript.onlineMode), 0);
            // Kept invisible during setup and repositioning. It becomes visible again just before
            // the chase starts.
            ped.IsVisible = false;
            SetupPed(ped);
            // Strength adds directly to health. For example, a ped with health 200 and strength 50
            // ends at 250.
            ped.Health += strength;
            Scripts.GetClosestVehicleNode_CheckLOS(position, ped, GTAV_Zombie.CurrentGame.Players);
            // Range(-15, 31) yields -15 through 15, so each axis moves by at most 15 units. Picks
            // of 7 and -3, for example, add (7, -3, 0).
            ped.Position = ped.Position + new Vector3(Utils.GetRandomItem(Enumerable.Range(-15, 31)),
                                                      Utils.GetRandomItem(Enumerable.Range(-15, 31)), 0f);
            ped.IsVisible = true;
            BeginFightTask(ped, target);

            return ped;
        }

        private Ped Create(Ped target, Vector3 position, int strength)
        {
            // Picks a random value from ValidPeds.Civilian and casts it to a ped model.
            return Create(target, position, strength, (PedHash)Utils.GetRandomItem<ValidPeds>(ValidPeds.Civilian));
        }

        private void SetupPed(Ped ped)
        {
            // The dictionary and clipset are loaded first because the natives below refer to them
            // by name.
            Scripts.LoadAnimDict("move_m@alien");
            Scripts.LoadClipSet("move_m@drunk@verydrunk");

            Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, ped.Handle, "move_m@drunk@verydrunk", 0x3E800000);
            Function.Call(Hash.SET_PED_SUFFERS_CRITICAL_HITS, ped.Handle, true);
            Function.Call(Hash.SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT, ped.Handle, true);
            Function.Call(Hash.SET_PED_CAN_RAGDOLL, ped.Handle, true);
            Function.Call(Hash.SET_RUN_AND_GUN_ANIMS_ON_FOOT, ped.Handle, 2, "move_m@alien", "alien_run", 2.0, 1);
            Function.Call(Hash.SET_DISABLE_PED_PAIN_AUDIO, ped.Handle, false);
            ApplyPedDamage(ped);
            ApplyPedDMGDecal(ped);

            // Only a real weapon is given. GiveAmmo then tops it up by the full maximum, using the
            // current weapon of _ped.
            if (_weapon != WeaponHash.Unarmed)
            {
                ped.Weapons.Give(_weapon, 10, true, true);
                GiveAmmo(100);
            }
        }

        /// <summary>
        /// Runs once per tick. killer is set to the matching player when the ped is dead, to a new
        /// Player(0) when no player matches, and to null on every other path.
        /// </summary>
        public void Update(ref List<Player> players, out Player killer)
        {
            if (_ped.IsDead)
            {
                // Wraps the death source handle as a ped and matches it to a player by comparing
                // handles.
                var killerPed = new Ped(Function.Call<int>(Hash.GET_PED_SOURCE_OF_DEATH, _ped.Handle));
                var player = players.Find(item => killerPed.Handle == item.Ped.Handle);

                killer = player ?? new Player(0);
                return;
            }

            // A zombie that has gone more than 5000 ticks without a reset has its tasks cleared.
            // It is moved to the position the helper returns for the target's location, and it
            // restarts the chase, which re-rolls fast movement.
            if (_tickCount > 5000)
            {
                _ped.Task.ClearAllImmediately();
                _ped.Position = Scripts.GetClosestVehicleNode_CheckLOS(_target.Position, _ped, GTAV_Zombie.CurrentGame.Players);
                BeginFightTask(_ped, _target);
                _tickCount = 0;
                killer = null;
                return;
            }

            // Within one unit of the target, the zombie attacks. Farther away, it only re-chases
            // once the animation reports it has played.
            if (_ped.Position.DistanceTo(_target.Position) < 1f)
            {
                if (_anim.Update())
                {
                    _ped.Task.TurnTo(_target);
                }


                // Damage applies only while the target is standing and not getting up, and only
                // once the last monologue clip has passed 0.02 of its play time.
                if (!_target.IsGettingUp
                    && _target.IsUpright
                    && Function.Call<float>(Hash.GET_ENTITY_ANIM_CURRENT_TIME, _ped.Handle,
                        "special_ped@zombie@monologue_1@monologue_1i",
                        "iamundead_8") > 0.02f)
                {
                    // Enumerates every Bone value on each attacking tick. For each hand, it takes
                    // the first target bone within 0.164 units.
                    var boneList = Enum.GetValues(typeof (Bone)).Cast<Bone>().ToList();
                    var l_hand = _ped.GetBoneCoord(Bone.SKEL_L_Hand);
                    var r_hand = _ped.GetBoneCoord(Bone.SKEL_R_Hand);
                    var lb = boneList.FirstOrDefault(x => l_hand.DistanceTo(_target.GetBoneCoord(x)) < .164f);
                    var rb = boneList.FirstOrDefault(x => r_hand.DistanceTo(_target.GetBoneCoord(x)) < .164f);

                    // A hit counts when either hand matched a bone other than SKEL_ROOT. For
                    // example, at strength 20, a target at 150 drops to 130 on that tick.
                    if (lb != Bone.SKEL_ROOT || rb != Bone.SKEL_ROOT)
                    {
                        _target.Health -= _strength;
                        // Range(0, 1000) gives 0 to 999, so values 851 to 999 pass: 149 in 1000,
                        // or about 15% per hitting tick. The target also must not be in melee
                        // combat.
                        if (Utils.GetRandomItem(Enumerable.Range(0, 1000)) > 850 && !_target.IsInMeleeCombat)
                            Function.Call(Hash.TASK_SHOCKING_EVENT_REACT, _target.Handle, 2000, 2000, 0, 1, 1, 0);
                    }
                }
            }
            else
            {
                // Once the animation reports it has played, the flag is cleared and the last clip
                // is replayed. The run animations are then reapplied, and the zombie chases at
                // fast speed regardless of _fastMovement.
                if (_anim.HasPlayed)
                {
                    _anim.HasPlayed = false;
                    Function.Call(Hash.TASK_PLAY_ANIM, _ped.Handle, "special_ped@zombie@monologue_1@monologue_1i",
                                  "iamundead_8", -4f);
                    Function.Call(Hash.SET_RUN_AND_GUN_ANIMS_ON_FOOT, _ped.Handle, 2, "move_m@alien", "alien_run", 2.0,
                                  1);
                    GoToTarget(_ped, _target, true);
                }
            }

            // Copied so the vehicle branch can push the point ahead without touching the target.
            var position = _target.Position;

            if (_target.IsInVehicle())
            {
                if (!_ped.IsInCombat)
                    _ped.Task.FightAgainst(_target);

                // Above speed 10, the timer starts once. When game time passes its Waiter value,
                // the zombie may jump ahead of the vehicle.
                if (_target.CurrentVehicle.Speed > 10f)
                {
                    if (!_spawnTimer.Enabled)
                        _spawnTimer.Start();

                    if (_spawnTimer.Enabled && Game.GameTime > _spawnTimer.Waiter)
                    {
                        // Only a zombie more than 70 units away jumps. The point is target forward
                        // times RPM times 200, so an RPM of 0.5 lands 100 units ahead. Hiding
                        // around the move keeps the jump out of sight.
                        if (_ped.Position.DistanceTo(_target.Position) > 70f)
                        {
                            _ped.IsVisible = false;
                            position += _target.ForwardVector * _target.CurrentVehicle.CurrentRPM * 200f;
                            Scripts.GetClosestVehicleNode_CheckLOS(position, _ped, GTAV_Zombie.CurrentGame.Players);
                            _ped.IsVisible = true;
                            GoToTarget(_ped, _target, _fastMovement);

                            // Resetting both the timer and the tick count stops the 5000-tick
                            // re-placement from firing right after a jump.
                            _spawnTimer.Reset();
                            _tickCount = 0;
                        }
                        else
                            _spawnTimer.Enabled = false;
                    }
                }
            }
            else if (_ped.IsInCombat)
            {
                // On foot and in combat, the chase sequence is rebuilt on every tick at the stored
                // speed.
                GoToTarget(_ped, _target, _fastMovement);
            }

            // Each non-head hit by the target pays the main player a random 5 to 24, since
            // Range(5, 20) runs from 5 through 24.
            if (_ped.HasBeenDamagedBy(_target))
            {
                var outArgs = new OutputArgument();
                if (Function.Call<bool>(Hash.GET_PED_LAST_DAMAGE_BONE, _ped.Handle, outArgs))
                {
                    if (outArgs.GetResult<int>() != (int) Bone.SKEL_Head)
                    {
                        GTAV_Zombie.CurrentGame.MainPlayer.AddToBalance(Utils.GetRandomItem(Enumerable.Range(5, 20)));
                    }

                    // Clearing the last damage entity stops the same hit from paying again on the
                    // next tick.
                    Function.Call(Hash.CLEAR_ENTITY_LAST_DAMAGE_ENTITY, _ped.Handle);
                }
            }

            // Reached only while the zombie is alive and was not re-placed, so only these ticks
            // count toward the 5000 limit.
            killer = null;
            _tickCount++;
        }

        /// <summary>
        /// Applies a fixed list of damage packs in order, each with the same two numeric arguments,
        /// to give the ped its wounded look.
        /// </summary>
        private void ApplyPedDamage(Ped ped)
        {
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "BigHitByVehicle", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "SCR_TracySplash", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "Skin_Melee_0", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "SCR_Finale_Michael_Face", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "SCR_Torture", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_0", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_1", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_2", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_3", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_4", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_5", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_6", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_7", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_8", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "HOSPITAL_9", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "SCR_TrevorTreeBang", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "SCR_Finale_Michael", 0.0, 1.0);
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, ped.Handle, "Explosion_Med", 0.0, 1.0);
        }

        /// <summary>
        /// Layers fixed bruise decals in four coordinate clusters, then four scar decals. The
        /// values are passed as they stand.
        /// </summary>
        private void ApplyPedDMGDecal(Ped ped)
        {
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .554f, .421f, 0.00999999999999979f,
                          0.831f, 1, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .554f, .54199999999999993f,
                          0.00999999999999979f, 0.861f, 0.9f,
                          1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .554f, .54199999999999993f,
                          0.00999999999999979f, 0.861f, 1, 5, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .554f, .54199999999999993f,
                          0.00999999999999979f, 0.861f, 1, 2, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .554f, .54199999999999993f,
                          0.00999999999999979f, 0.861f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 0.9f,
                          4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 0.9f,
                          2, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 5, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .557f, .576f, 0f, 0.866f, 1, 3, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .577f, .536f, 0f, 0.866f, 1, 3, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .577f, .536f, 0f, 0.866f, 1, 3, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .577f, .536f, 0f, 0.866f, 0.9f,
                          4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .577f, .536f, 0f, 0.866f, 0.9f,
                          4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .577f, .536f, 0f, 0.866f, 1, 1, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .411f, .485f, 0f, 1f, 1f, 0, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .411f, .485f, 0f, 1f, 1f, 0, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .411f, .485f, 0f, 1f, 1f, 2, 1,
                          "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .411f, .485f, 0f, 1f, 1f, 5, 1,
                          "bruise");

            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .414f, .54199999999999993f, .0299999999999999f,
                          0.988f, 1, 5, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .414f, .54199999999999993f, .0299999999999999f,
                          0.988f, 1, 11, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .504f, .752f, .0299999999999999f,
                          0.988f, 1, 10, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, .504f, .752f, .0299999999999999f,
                          0.988f, 1, 3, 1, "scar");
        }

        /// <summary>
        /// Rolls 1 to 999 and goes fast when the roll is below round × 70. In round 3 the threshold
        /// is 210, so 209 in 999 rolls run fast. From round 15 the threshold of 1050 makes every
        /// roll fast, and in round 0 none are. The result is stored in _fastMovement.
        /// </summary>
        public void BeginFightTask(Ped ped, Ped target)
        {
            var roll = Utils.GetRandomItem(
                Enumerable.Range(1, 1000)
                          .ToList());
            var fast = roll < GTAV_Zombie.CurrentGame.CurrentRound*70;
            GoToTarget(ped, target, _fastMovement = fast);

            // Keeps the ped on its task, so the sequence just given is not dropped.
            Function.Call(Hash.SET_PED_KEEP_TASK, ped.Handle, true);
        }

        /// <summary>
        /// Builds a one-step task sequence, either the hashed native for fast mode or a plain GoTo,
        /// and then runs it on the ped. The handle is copied into a local because the final native
        /// takes its address, which needs an unsafe context.
        /// </summary>
        private unsafe void GoToTarget(Ped ped, Entity target, bool fast)
        {
            var seq = new TaskSequence();
            int seqh = seq.Handle;

            if (fast)
                Function.Call((Hash)0x304AE42E357B8C7E, 0, target.Handle, 0f, 0f, 0f, 2f, -1, 0f, 1);
            else
                seq.AddTask.GoTo(target);

            seq.Close();
            ped.Task.PerformSequence(seq);
            Function.Call((Hash)0x3841422E9C488D8C, &seqh);
        }

        public void GiveAmmo(int percentage = 100)
        {
            var outArgs = new OutputArgument();
            Function.Call(Hash.GET_MAX_AMMO, _ped.Handle, (int) _ped.Weapons.Current.Hash, outArgs);
            // Integer arithmetic truncates. With a maximum of 250 at 40%, extra is 100; with 9999
            // at 50%, extra is 4999.
            var extraAmmo = outArgs.GetResult<int>()*percentage/100;
            var current = Function.Call<int>(Hash.GET_AMMO_IN_PED_WEAPON, _ped.Handle, (int) _ped.Weapons.Current.Hash);
            // Sets the ammo type to current plus extra, so ammo is added on top of what the weapon
            // holds, not set to a total.
            Function.Call(Hash.SET_PED_AMMO_BY_TYPE, _ped.Handle,
                          Function.Call<int>(Hash.GET_PED_AMMO_TYPE_FROM_WEAPON,
                                             _ped.Handle, (int)_ped.Weapons.Current.Hash),
                          current + extraAmmo);
        }

        /// <summary>
        /// Toggles collision between each given ped and this zombie, one native call per ped.
        /// </summary>
        public void SetNoCollisionEntity(IEnumerable<Ped> entities, bool toggle)
        {
            foreach (var entity in entities)
                Function.Call(Hash.SET_ENTITY_NO_COLLISION_ENTITY, entity.Handle, _ped.Handle, toggle);
        }

        /// <summary>
        /// Marks the ped as no longer needed and then deletes it. Update and IsDead still read
        /// _ped, so the owner should stop calling them afterward.
        /// </summary>
        public void Delete()
        {
            _ped.MarkAsNoLongerNeeded();
            _ped.Delete();
        }
    }
}
