/*
 * Drives one hostile ped for the wave game: it creates the ped near a spawn point with a shambling
 * walk, injury decals and optional weapon, then sends it after a target ped. Update is meant to be
 * called once per tick; it reports the killing player once the ped dies and otherwise handles
 * melee hits, chasing, relocation when stuck or outpaced by a vehicle, and paying the main player
 * for body hits. _fastMovement is chosen once per fight task by BeginFightTask and reused by every
 * later GoToTarget call. _tickCount and _spawnTimer carry state between Update calls and are both
 * reset when the ped is moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GTA;
using GTA.Math;
using GTA.Native;
using ScriptBase.Enums;
using ScriptBase.GameManagement;
using ScriptBase.Structs;

using static ScriptBase.ScriptBase;

namespace ScriptBase.GameEntities
{
    public class Zombie
    {
        /// <summary>
        /// Plays the monologue clips when the ped is close to its target; its HasPlayed flag is
        /// cleared here once the target moves out of reach.
        /// </summary>
        private ZombieAnim _anim;
        private DamageProofs _proofs;
        private Ped _ped;
        private Ped _target;
        /// <summary>
        /// Throttles vehicle-chase relocation: it is started while the target drives fast and
        /// checked against Game.GameTime through Waiter.
        /// </summary>
        private Timer _spawnTimer;
        private Vector3 _position;
        private WeaponHash _weapon;
        /// <summary>
        /// Counts alive Update calls since the last relocation; above 5000 the ped is teleported
        /// back near the target.
        /// </summary>
        private int _tickCount;
        /// <summary>
        /// Added to the ped's health at creation and used as the damage of each melee hit.
        /// </summary>
        private int _strength;

        /// <summary>
        /// Set by BeginFightTask and reused when Update re-issues the chase task, so a ped keeps
        /// its speed class until the next fight task.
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

        public bool IsDead
        {
            // Reads the live ped, so it needs _ped to still be valid.
            get { return _ped.IsDead; }
        }

        /// <summary>
        /// Picks a random model and leaves the ped unarmed.
        /// </summary>
        public Zombie(Ped target, Vector3 position, int strength)
        {
            _target = target;
            _position = position;
            _strength = strength;
            _fastMovement = false;
            _tickCount = 0;
            _weapon = WeaponHash.Unarmed;
            _ped = Create(target, position, strength);
            _proofs = new DamageProofs(_ped);
            _ped.RelationshipGroup = ScriptBase.ZombieRelationshipGroup;
            _spawnTimer = new Timer(8000);
            _anim = new ZombieAnim(this, new List<AnimationArgs>()
            {
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1a", animName = "iamundead_0" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1b", animName = "iamundead_1" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1c", animName = "iamundead_2" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1d", animName = "iamundead_3" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1e", animName = "iamundead_4" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1f", animName = "iamundead_5" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1g", animName = "iamundead_6" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1h", animName = "iamundead_7" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1i", animName = "iamundead_8" },
            });
        }

        /// <summary>
        /// Unlike the other constructor, this one takes the model and weapon and does not create a
        /// DamageProofs object.
        /// </summary>
        public Zombie(Ped target, Vector3 position, int strength, PedHash model, WeaponHash weapon = WeaponHash.Unarmed)
        {
            _target = target;
            _position = position;
            _strength = strength;
            _fastMovement = false;
            _tickCount = 0;
            // Must be set before Create, because SetupPed reads _weapon to decide whether to arm
            // the ped.
            _weapon = weapon;
            _ped = Create(target, position, strength, model);
            _ped.RelationshipGroup = ScriptBase.ZombieRelationshipGroup;
            _spawnTimer = new Timer(8000);
            _anim = new ZombieAnim(this, new List<AnimationArgs>()
            {
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1a", animName = "iamundead_0" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1b", animName = "iamundead_1" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1c", animName = "iamundead_2" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1d", animName = "iamundead_3" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1e", animName = "iamundead_4" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1f", animName = "iamundead_5" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1g", animName = "iamundead_6" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1h", animName = "iamundead_7" },
                new AnimationArgs() {animDict = "special_ped@zombie@monologue_1@monologue_1i", animName = "iamundead_8" },
            });
        }

        /// <summary>
        /// Waits up to 1000 for the model, spawns the ped hidden, styles it, raises its health and
        /// moves it to a random offset before showing it and starting the chase.
        /// </summary>
        private Ped Create(Ped target, Vector3 position, int strength, PedHash hash)
        {
            Model model = new Model(hash);
            if (!model.IsLoaded) model.Request(1000);

            // _ped is assigned here as well as by the caller because SetupPed may call GiveAmmo,
            // which reads _ped before the constructor's assignment runs.
            Ped ped = _ped = Function.Call<Ped>(Hash.CREATE_PED, 27, model.Hash, position.X, position.Y, position.Z, 0, Convert.ToInt32(InitializeScript.onlineMode), 0);
            ped.IsVisible = false;
            SetupPed(ped);

            // Example: a model with 200 health and strength 50 starts with 250.
            ped.Health += strength;

            Scripts.GetClosestVehicleNode_CheckLOS(position, ped, CurrentGame.Players);
            // Enumerable.Range(-15, 31) spans -15 to 15 inclusive, so each of X and Y shifts by at
            // most 15; picks of 7 and -3 move the ped 7 along X and -3 along Y, with Z left
            // unchanged.
            ped.Position = new Vector3(ped.Position.X + Utils.GetRandomItem(Enumerable.Range(-15, 31)), ped.Position.Y + Utils.GetRandomItem(Enumerable.Range(-15, 31)), ped.Position.Z);
            ped.IsVisible = true;
            BeginFightTask(ped, target);

            return ped;
        }

        /// <summary>
        /// Chooses the model with Utils.GetRandomItem over ValidPeds and casts it to PedHash, so
        /// ValidPeds values are used directly as ped model hashes.
        /// </summary>
        private Ped Create(Ped target, Vector3 position, int strength)
        {
            return Create(target, position, strength, (PedHash)Utils.GetRandomItem<ValidPeds>(ValidPeds.Barry));
        }

        private void SetupPed(Ped ped)
        {
            // Both the alien run and the drunk clip set are loaded before they are assigned to the
            // ped below.
            Scripts.LoadAnimDict("move_m@alien");
            Scripts.LoadClipSet("move_m@drunk@verydrunk");
            Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, ped.Handle, "move_m@drunk@verydrunk", 1048576000);
            Function.Call(Hash.SET_PED_IS_DRUNK, ped.Handle, true);
            Function.Call(Hash.STOP_PED_SPEAKING, ped.Handle, true);
            Function.Call(Hash.DISABLE_PED_PAIN_AUDIO, ped.Handle, true);
            Function.Call(Hash.SET_PED_ALTERNATE_MOVEMENT_ANIM, ped.Handle, 2, "move_m@alien", "alien_run", 2.0, 1);
            Function.Call(Hash.SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT, ped.Handle, false);

            ApplyPedDamage(ped);
            ApplyPedDMGDecal(ped);

            if (_weapon != WeaponHash.Unarmed)
            {
                // Gives 10 rounds and equips the weapon, then GiveAmmo tops it up by a full
                // magazine load based on the weapon's maximum ammo.
                ped.Weapons.Give(_weapon, 10, true, true);
                GiveAmmo(100);
            }
        }
        /// <summary>
        /// killer is non-null only on the call where the ped is found dead, so callers can treat a
        /// non-null killer as the death signal; a death not traced to a listed player yields
        /// Player(0).
        /// </summary>
        public void Update(ref List<Player> players, out Player killer)
        {
            if (_ped.IsDead)
            {
                Ped killerPed = new Ped(Function.Call<int>(Hash.GET_PED_SOURCE_OF_DEATH, _ped.Handle));
                // The source of death is matched to a player by comparing ped handles.
                Player player = players.Find(item => killerPed.Handle == item.Ped.Handle);
                if (player != null)
                {
                    killer = player;
                }
                else
                {
                    killer = new Player(0);
                }
                return;
            }

            // After 5001 increments the next call takes this branch, clears tasks, moves the ped
            // to the position returned for the target and restarts the fight task; that call skips
            // all melee and chase logic.
            if (_tickCount > 5000)
            {
                _ped.Task.ClearAllImmediately();
                _ped.Position = Scripts.GetClosestVehicleNode_CheckLOS(_target.Position, _ped, CurrentGame.Players);
                BeginFightTask(_ped, _target);
                _tickCount = 0;
                killer = null;
            }
            else
            {
                // Within this distance the ped stops chasing and plays its monologue animation
                // while checking for hand contact.
                if (_ped.Position.DistanceTo(_target.Position) < 0.8856f)
                {
                    if (_anim.Update())
                    {
                        _ped.Task.TurnTo(_target);
                    }

                    // Hits count only while the target stands and after the zombie's last
                    // monologue clip has passed the given playback time.
                    if (!_target.IsGettingUp && _target.IsUpright && Function.Call<float>(Hash.GET_ENTITY_ANIM_CURRENT_TIME, _ped.Handle, "special_ped@zombie@monologue_1@monologue_1i", "iamundead_8") > 0.0766f)
                    {
                        List<Bone> bones = Enum.GetValues(typeof(Bone)).Cast<Bone>().ToList();
                        Vector3 l_hand = _ped.GetBoneCoord(Bone.SKEL_L_Hand), r_hand = _ped.GetBoneCoord(Bone.SKEL_R_Hand);

                        // Each hand is tested against every Bone value in enum order and takes the
                        // first target bone within 0.163; FirstOrDefault yields default(Bone) when
                        // none is that close, and the check below treats SKEL_ROOT as that
                        // no-contact result.
                        Bone l_hand_bone = bones.FirstOrDefault(x => l_hand.DistanceTo(_target.GetBoneCoord(x)) < 0.163f),
                            r_hand_bone = bones.FirstOrDefault(x => r_hand.DistanceTo(_target.GetBoneCoord(x)) < 0.163f);

                        if (l_hand_bone != Bone.SKEL_ROOT || r_hand_bone != Bone.SKEL_ROOT)
                        {
                            Function.Call(Hash.APPLY_DAMAGE_TO_PED, _target.Handle, _strength, 1);
                            // Enumerable.Range(0, 1000) gives 0 to 999, so 149 of the 1000 values
                            // exceed 850: about a 14.9% chance per hitting tick to ragdoll the
                            // target for 2000, skipped while the target is in melee combat.
                            if (Utils.GetRandomItem(Enumerable.Range(0, 1000)) > 850 && !_target.IsInMeleeCombat) Function.Call(Hash.SET_PED_TO_RAGDOLL, _target.Handle, 2000, 2000, 0, 1, 1, 0);
                        }
                    }
                }
                else
                {
                    // Runs once when the target leaves reach after the monologue: clears
                    // HasPlayed, stops the final clip, restores the alien run and always chases at
                    // the fast setting.
                    if (_anim.HasPlayed)
                    {
                        _anim.HasPlayed = false;
                        Function.Call(Hash.STOP_ANIM_TASK, _ped.Handle, "special_ped@zombie@monologue_1@monologue_1i", "iamundead_8", -4.0f);
                        Function.Call(Hash.SET_PED_ALTERNATE_MOVEMENT_ANIM, _ped.Handle, 2, "move_m@alien", "alien_run", 2.0, 1);
                        GoToTarget(_ped, _target, true);
                    }
                }

                Vector3 position = _target.Position;

                if (_target.IsInVehicle())
                {
                    if (!_ped.IsInCombat) _ped.Task.FightAgainst(_target);

                    // Relocation only applies while the target's vehicle is faster than 10; slower
                    // driving leaves the timer as it is.
                    if (_target.CurrentVehicle.Speed > 10f)
                    {
                        if (!_spawnTimer.Enabled) _spawnTimer.Start();
                        if (_spawnTimer.Enabled && Game.GameTime > _spawnTimer.Waiter)
                        {
                            // A ped within 70 of the target is left alone and the timer is
                            // disabled, so the next fast-driving tick starts a fresh wait.
                            if (_ped.Position.DistanceTo(_target.Position) > 70f)
                            {
                                _ped.IsVisible = false;

                                // Projects a point ahead of the target scaled by engine RPM; for
                                // example RPM 0.5 gives a point 100 units along the target's
                                // forward vector.
                                position += _target.ForwardVector * _target.CurrentVehicle.CurrentRPM * 200f;

                                // The return value is not used here; the ped is passed in along
                                // with the projected position.
                                Scripts.GetClosestVehicleNode_CheckLOS(position, _ped, CurrentGame.Players);

                                _ped.IsVisible = true;

                                GoToTarget(_ped, _target, _fastMovement);

                                _spawnTimer.Reset();

                                // Relocating also restarts the stuck counter so the 5000-tick
                                // teleport does not fire right after.
                                _tickCount = 0;
                            }
                            else _spawnTimer.Enabled = false;
                        }
                    }
                }
                else if (_ped.IsInCombat)
                {
                    GoToTarget(_ped, _target, _fastMovement);
                }

                // Pays the main player for non-head hits from the target, whichever ped the target
                // is.
                if (_ped.HasBeenDamagedBy(_target))
                {
                    OutputArgument argument = new OutputArgument();
                    if (Function.Call<bool>(Hash.GET_PED_LAST_DAMAGE_BONE, _ped.Handle, argument))
                    {
                        if (!(argument.GetResult<int>() == (int)Bone.SKEL_Head)) // Not a head hit
                        {
                            // Enumerable.Range(5, 20) spans 5 to 24 inclusive.
                            CurrentGame.MainPlayer.AddToBalance(Utils.GetRandomItem(Enumerable.Range(5, 20)));
                        }
                        // Clearing the recorded bone lets a stored hit be read once, so one hit
                        // does not pay again on later ticks.
                        Function.Call(Hash.CLEAR_PED_LAST_DAMAGE_BONE, _ped.Handle);
                    }
                }

                killer = null;
                // Only reached while alive and not relocating, so dead peds never advance the
                // counter.
                _tickCount++;
            }
        }

        /// <summary>
        /// Stacks a fixed set of blood and injury packs on the ped; called once from SetupPed at
        /// creation.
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
        /// Adds fixed bruise and scar decals on top of the damage packs; the numeric placement
        /// values are passed to the native as they stand.
        /// </summary>
        private void ApplyPedDMGDecal(Ped ped)
        {
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.554, 0.421, 0.01, 0.831, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.554, 0.542, 0.01, 0.861, 0.9, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.554, 0.542, 0.01, 0.861, 1.0, 5, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.554, 0.542, 0.01, 0.861, 1.0, 2, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.554, 0.542, 0.01, 0.861, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 0.9, 4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 0.9, 2, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 5, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.557, 0.576, 0.0, 0.866, 1.0, 3, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.577, 0.536, 0.0, 0.866, 1.0, 3, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.577, 0.536, 0.0, 0.866, 1.0, 3, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.577, 0.536, 0.0, 0.866, 0.9, 4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.577, 0.536, 0.0, 0.866, 0.9, 4, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.577, 0.536, 0.0, 0.866, 1.0, 1, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.411, 0.485, 0.0, 1.0, 1.0, 0, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.411, 0.485, 0.0, 1.0, 1.0, 0, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.411, 0.485, 0.0, 1.0, 1.0, 2, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.411, 0.485, 0.0, 1.0, 1.0, 5, 1, "bruise");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.414, 0.542, 0.03, 0.988, 1.0, 5, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.414, 0.542, 0.03, 0.988, 1.0, 11, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.504, 0.752, 0.03, 0.988, 1.0, 10, 1, "scar");
            Function.Call(Hash.APPLY_PED_DAMAGE_DECAL, ped.Handle, 1, 0.504, 0.752, 0.03, 0.988, 1.0, 3, 1, "scar");
        }

        /// <summary>
        /// Rolls 1 to 1000 and goes fast when the roll is below CurrentRound times 70: round 1
        /// gives 69 in 1000, round 5 gives 349 in 1000, and from round 15 on every roll is fast.
        /// </summary>
        public void BeginFightTask(Ped ped, Ped target)
        {
            var list = Enumerable.Range(1, 1000).ToList();
            int dice = Utils.GetRandomItem(list);
            bool fast = dice < (CurrentGame.CurrentRound * 70);

            // The assignment stores the roll's result in _fastMovement and passes it on in one
            // step.
            GoToTarget(ped, target, _fastMovement = fast);
            // Asks the game to keep the ped's task.
            Function.Call(Hash.SET_PED_KEEP_TASK, ped.Handle, true);
        }

        /// <summary>
        /// Builds a one-step task sequence, runs it on the ped and then releases the sequence
        /// handle; unsafe is needed only to pass the handle's address to CLEAR_SEQUENCE_TASK.
        /// </summary>
        private unsafe void GoToTarget(Ped ped, Entity target, bool fast)
        {
            TaskSequence taskSequence = new TaskSequence();
            int sequence = taskSequence.Handle;
            // Passing 0 as the ped records the follow task into the open sequence rather than on a
            // specific ped; the slow path adds a plain GoTo instead.
            if (fast) Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, 0, target.Handle, 0.0f, 0.0f, 0.0f, 2.0f, -1, 0.0f, 1);
            else taskSequence.AddTask.GoTo(target);
            // The sequence must be closed before PerformSequence can run it.
            taskSequence.Close();
            ped.Task.PerformSequence(taskSequence);
            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &sequence);
        }

        /// <summary>
        /// Adds a share of the current weapon's maximum ammo to what the ped already carries, set
        /// by ammo type.
        /// </summary>
        public void GiveAmmo(int percentage = 100)
        {
            OutputArgument argument = new OutputArgument();
            Function.Call(Hash.GET_MAX_AMMO, _ped.Handle, (int)_ped.Weapons.Current.Hash, argument);

            // Multiplying before dividing keeps the integer result from rounding down too early; a
            // maximum of 250 gives 250 at 100% and 125 at 50%.
            int count = argument.GetResult<int>() * percentage / 100;

            int ammo = Function.Call<int>(Hash.GET_AMMO_IN_PED_WEAPON, _ped.Handle, (int)_ped.Weapons.Current.Hash);

            Function.Call(Hash.SET_PED_AMMO_BY_TYPE, _ped.Handle, Function.Call<int>(Hash.GET_PED_AMMO_TYPE_FROM_WEAPON, _ped.Handle, (int)_ped.Weapons.Current.Hash), ammo + count);
        }

        public void SetNoCollisionEntity(IEnumerable<Ped> entities, bool toggle)
        {
            // Applies the collision toggle between each given ped and this zombie's ped; an empty
            // sequence does nothing.
            foreach (Ped item in entities) Function.Call(Hash.SET_ENTITY_NO_COLLISION_ENTITY, item.Handle, _ped.Handle, toggle);
        }

        public void Delete()
        {
            // The ped is released to the game before being deleted.
            _ped.MarkAsNoLongerNeeded();
            _ped.Delete();
        }
    }
}
