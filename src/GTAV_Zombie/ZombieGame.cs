/*
 * Runs one zombie-survival session. It owns the player list, the living and dead zombies, and the
 * ambient police and jets. GameTick is the per-tick driver: it refreshes players, starts a round
 * when none is active, tops up zombies for the active round, and moves killed zombies to the dead
 * list while crediting kills. A round ends once KillsToProgress drops below zero; the zombies are
 * cleared, stats are saved and a blocking intermission runs, after which the next tick starts the
 * following round. The Update* methods poll shared GameObjects lists and remove entries whose
 * items are gone. KillGame and OverrideCurrentRound tear down the spawned entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;
using GTAV_Zombie.Enums;
using GTAV_Zombie.Structs;
using GTAV_Zombie.Misc;
using GTAV_Zombie.Network;

namespace GTAV_Zombie
{
    public class ZombieGame
    {
        private List<Player> players = new List<Player>();
        private List<Zombie> zombiesAlive = new List<Zombie>();
        private List<Zombie> zombiesDead = new List<Zombie>();

        private List<AmbientPed> ambientPeds = new List<AmbientPed>();
        private List<AmbientJet> ambientJets = new List<AmbientJet>();

        private int currentRound = 0;
        private bool gameActive;

        /// <summary>
        /// Every 20 seconds of game time this timer lets UpdateZombiesforRound delete the zombie
        /// bodies gathered in zombiesDead.
        /// </summary>
        private Timer deletePedTimer = new Timer(20000);
        /// <summary>
        /// Intermission countdown counter; a field so RoundIntermission can count 20 down to 1
        /// across its one-second waits.
        /// </summary>
        private int timeoutWaiter;
        private bool didRemindPlayer = false;

        public int CurrentRound
        {
            get { return currentRound; }
        }

        public bool GameActive
        {
            get => gameActive;
            set => gameActive = value;
        }

        public RoundInfo RoundInfo
        {
            get { return mRoundInfo; }
        }

        private Player mainPlayer;

        public Player MainPlayer
        {
            get { return mainPlayer; }
        }

        public List<Player> Players
        {
            get { return players; }
        }

        public List<Zombie> ZombiesAlive
        {
            get { return zombiesAlive; }
        }

        public List<Zombie> ZombiesDead
        { 
            get { return zombiesDead; }
        }

        public List<AmbientPed> AmbientPeds
        {
            get { return ambientPeds; }
        }

        public List<AmbientJet> AmbientJets
        {
            get { return ambientJets; }
        }

        private RoundInfo mRoundInfo;

        private MusicController gameSounds;

        private Timer ambientPedTimer;
        private Timer ambientJetTimer;

        public ZombieGame(List<Player> players, bool enablemusic = true, bool enableragdoll = true)
        {
            this.players = players;

            // The main player is the entry whose Ped is the local player's character; it stays
            // null if no entry matches.
            mainPlayer = players.Find(item => item.Ped == Game.Player.Character);
            mRoundInfo = new RoundInfo();

            ambientPedTimer = new Timer(10000);
            ambientJetTimer = new Timer(10000);

            ambientPedTimer.Start();
            ambientJetTimer.Start();

            deletePedTimer.Start();

            gameSounds = new MusicController();

            gameSounds.AddItem("SM_W1_START_ALL");
            // The first cue is queued first. The eight wave cues after it are shuffled by sorting
            // on fresh Guids, so each game gets a random order.
            var waveSound = new List<string>()
            { "SM_W2_START", "SM_W3_START", "SM_W5_START", "SM_W6_START", "SM_W7_START", "SM_W8_START", "SM_W9_START", "SM_W10_START" }.OrderBy((a) => Guid.NewGuid());

            gameSounds.AddRange(waveSound.ToList());
            GameActive = true;
        }

        public void GameTick()
        {
            // These two calls run on every tick, whether or not a game is active.
            Function.Call((Hash)0x7B6B6D8C1030AD0A, 0f);
            Function.Call((Hash)0x24A49BAF55C8E73F, 0);

            Function.Call(Hash.SET_PUSH_OUT_DAMAGE_WHILE_IN_NON_DAMAGE_THRESHOLD, Game.Player.Handle, 0f, 0f);
            Function.Call(Hash.SET_PUSH_OUT_DAMAGE_NON_RESETABLE_THRESHOLD, Game.Player.Handle, 0, 0);

            if (GameActive)
            {
                UpdatePlayers();

                // UpdatePlayers can end the game through KillGame, so the flag is checked again
                // before any round work.
                if (!GameActive)
                    return;

                // The post-increment passes the current index and then advances it. For example,
                // with currentRound at 0, round 0 is initialised and currentRound becomes 1, which
                // is why game-over stats show currentRound - 1.
                if (!mRoundInfo.RoundActive)
                    InitializeRound(currentRound++);
                else
                    UpdateZombiesforRound();

                Player killer = null;

                // The loop walks backwards so removing a dead zombie does not shift entries still
                // to be visited.
                for (int index = zombiesAlive.Count - 1; index > -1; index--)
                {
                    zombiesAlive[index].Update(ref players, out killer);

                    if (zombiesAlive[index].IsDead)
                    {
                        // A kill is credited only when Update reported a killer whose ped handle
                        // is non-zero. A headshot counts when the last damaged bone is the head.
                        if (killer != null && killer.Ped.Handle != 0)
                        {
                            OutputArgument boneout = new OutputArgument();
                            if (Function.Call<bool>(Hash.GET_PED_LAST_DAMAGE_BONE, zombiesAlive[index].Ped.Handle, boneout)
                                && boneout.GetResult<int>() == (int)Bone.SKEL_Head)
                            {
                                killer.AddToHeadshots(1);
                            }
                            RegisterKill(killer, zombiesAlive[index]);
                        }
                        zombiesDead.Add(zombiesAlive[index]);
                        zombiesAlive.Remove(zombiesAlive[index]);

                        // Every death lowers the kill target, even one with no credited killer.
                        mRoundInfo.KillsToProgress--;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the script for up to 20 seconds. It notifies at 20 and shows a countdown subtitle
        /// for 10 down to 1, waiting one second per step. It stops early if the game is
        /// deactivated.
        /// </summary>
        private void RoundIntermission()
        {
            timeoutWaiter = 20;
            for (; timeoutWaiter > 0; timeoutWaiter--)
            {
                if (!gameActive)
                    return;

                switch (timeoutWaiter)
                {
                    case 20: //Do first action
                        UI.Notify("Intermission");
                        break;
                    case 0: //The last action
                        return;
                    default:
                        if (timeoutWaiter > 10)
                            break;
                        UI.ShowSubtitle(string.Format("Round starting in: {0}", timeoutWaiter));
                        break;
                }
                Script.Wait(1000);
            }
        }

        public void UpdateGameArea()
        {
            // Any ped outside the zombie, player and ambient relationship groups, other than the
            // local player, is told to flee. Because the inner loop always breaks on its first
            // pass, it flees from the first living zombie only. Nothing happens when no zombies
            // are alive or the ped is already fleeing.
            var allPeds = World.GetAllPeds();

            var neutralPeds = new int[] { GTAV_Zombie.ZombieRelationshipGroup, GTAV_Zombie.PlayerRelationshipGroup, GTAV_Zombie.AmbientRelationshipGroup };

            foreach (var ped in allPeds)
            {
                if (neutralPeds.Any(x => ped.RelationshipGroup == x) || ped.Handle == Game.Player.Character.Handle)
                    continue;

                foreach(var zombie in zombiesAlive)
                {
                    if (Function.Call<bool>(Hash.IS_PED_FLEEING, ped.Handle))
                        break;

                    ped.Task.FleeFrom(zombie.Ped);
                    break;
                }
            }

            // Both density multipliers are per-frame settings, so zeroing traffic and pedestrians
            // relies on this method being called every frame.
            Function.Call(Hash.SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
            Function.Call(Hash.SET_PED_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
        }

        private void UpdatePlayers()
        {
            foreach (var item in players)
            {
                // A dead player whose ped model no longer matches the stored model is rebound to
                // the current player character and given back the recorded weapons. The break then
                // skips the remaining players for this tick.
                if (item.Ped.IsDead)
                {
                    if (item.Ped.Model != item.Model)
                    {
                        item.Ped = Game.Player.Character;
                        item.Model = item.Ped.Model;

                        item.Weapons.ForEach(delegate (KeyValuePair<WeaponHash, int> put)
                        {
                            item.Ped.Weapons.Give(put.Key, put.Value, false, true);
                        });
                        break;
                    }
                    else
                    {
                        // Any other death ends the game. Stats are then listed for each of the 32
                        // player slots whose ped exists and belongs to this game.
                        UI.Notify("Game Over");
                        KillGame();
                        for (int i = 0; i < 32; i++)
                        {
                            var ped = Function.Call<Ped>(Hash.GET_PLAYER_PED, i);
                            if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, ped.Handle))
                            {
                                var playa = players.Find(newitem => newitem.Ped.Handle == ped.Handle);

                                if (playa != null)
                                {
                                    var name = Function.Call<string>(Hash.GET_PLAYER_NAME, i);
                                    var rounds = currentRound - 1;
                                    UI.Notify(string.Format("- {0} -\nKills: {1}\nRounds Survived: {2}", name, playa.Kills, rounds));
                                }
                            }
                        }
                    }
                }
                else
                    item.UpdateStatus();
            }
        }

        private void UpdateZombiesforRound()
        {
            // Dead zombies are kept as bodies until the delete timer fires; then all of them are
            // deleted at once and the timer restarts.
            if (deletePedTimer.Enabled && Game.GameTime > deletePedTimer.Waiter)
            {
                zombiesDead.ForEach(item => item.Delete());

                zombiesDead.Clear();

                deletePedTimer.Reset();
            }

            // Nothing spawns while the alive count is at the cap. That return also skips the
            // round-end check, so a round can only end once fewer zombies are alive than the cap.
            if (zombiesAlive.Count >= mRoundInfo.MaxSpawnedEnemies)
                return;

            if (mRoundInfo.KillsToProgress < 0)
            {
                // Round end. Clearing RoundActive makes the next GameTick call InitializeRound.
                // The best-round stat is written only when currentRound strictly exceeds the
                // stored best.
                Script.Wait(1200);

                mRoundInfo.RoundActive = false;

                KillAllZombies();

                UIText.Clear();

                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "MP_WAVE_COMPLETE", "HUD_FRONTEND_DEFAULT_SOUNDSET", 1);

                if (NetworkStatManager.StatServiceInitialized && currentRound > NetworkStatManager.BestRound)
                {
                    int UserID = Scripts.GetUserID();
                    NetworkStatManager.SetPlayerRounds(UserID, currentRound);
                }

                RoundIntermission();
            }
            else
            {
                // The spawn count is max + 1, because the loop runs while i <= max. Example: cap
                // 5, 10 kills left, 2 alive gives max 5-2-1 = 2, so 3 spawn, reaching the cap.
                // Example: cap 5, 3 kills left, 1 alive gives max 3-1 = 2, so 3 spawn.
                var max = mRoundInfo.KillsToProgress < mRoundInfo.MaxSpawnedEnemies ? mRoundInfo.KillsToProgress - zombiesAlive.Count : mRoundInfo.MaxSpawnedEnemies - zombiesAlive.Count - 1;
                for (int i = 0; i <= max; i++)
                {
                    // Each spawn is followed by about 200 ms of Script.Wait(0) calls, which spaces
                    // zombies out while still yielding to the game each frame.
                    DateTime now = DateTime.Now + new TimeSpan(0, 0, 0, 0, 200);

                    // Both branches make the same call, spawning at a random player's position
                    // with the round's maximum strength.
                    if (mRoundInfo.SpecialRound)
                    {
                        zombiesAlive.Add(CreateZombie(Utils.GetRandomItem(players).Ped.Position, mRoundInfo.MaxEnemyStrength));
                    }
                    else
                        zombiesAlive.Add(CreateZombie(Utils.GetRandomItem(players).Ped.Position, mRoundInfo.MaxEnemyStrength));

                    while (DateTime.Now <= now)
                        Script.Wait(0);
                }
            }
        }

        public void UpdateLoot()
        {
            if (GameObjects.SpawnedLoot.Count < 1)
                return;

            // Each collection is polled back to front so RemoveAt does not skip the following
            // entry.
            for (int counter = GameObjects.SpawnedLoot.Count - 1; counter > -1; counter--)
            {
                bool exists;
                GameObjects.SpawnedLoot[counter].UpdateStatus(out exists);
                if (!exists)
                {
                    UIText.Clear();
                    GameObjects.SpawnedLoot.RemoveAt(counter);
                }
            }
        }
        public void UpdateMoneyDrop()
        {
            if (GameObjects.SpawnedMoneyDrops.Count < 1)
                return;

            for (int counter = GameObjects.SpawnedMoneyDrops.Count - 1; counter > -1; counter--)
            {
                bool exists;
                GameObjects.SpawnedMoneyDrops[counter].UpdateStatus(out exists);
                if (!exists)
                {
                    GameObjects.SpawnedMoneyDrops.RemoveAt(counter);
                }
            }
        }

        public void UpdateAirdrop()
        {
            if (GameObjects.SpawnedAirdrops.Count < 1)
                return;

            for (int counter = GameObjects.SpawnedAirdrops.Count - 1; counter > -1; counter--)
            {
                bool exists;
                GameObjects.SpawnedAirdrops[counter].UpdateStatus(out exists);
                // An airdrop is removed only when it is gone and also flagged PickedUp; a vanished
                // drop that is not flagged stays in the list.
                if (!exists && GameObjects.SpawnedAirdrops[counter].PickedUp)
                {
                    UIText.Clear();
                    GameObjects.SpawnedAirdrops.RemoveAt(counter);
                }
            }
        }

        public void UpdateMissle()
        {
            if (GameObjects.SpawnedMissiles.Count < 1)
                return;

            for (int counter = GameObjects.SpawnedMissiles.Count - 1; counter > -1; counter--)
            {
                bool exists;
                GameObjects.SpawnedMissiles[counter].UpdateStatus(out exists);
                if (!exists)
                {
                    GameObjects.SpawnedMissiles.RemoveAt(counter);
                }
            }
        }

        public void UpdateAmbientJets()
        {
            // Jets that no longer exist are pruned on every call; new jets are considered only
            // when WorldPedsFight is enabled.
            for (int counter = ambientJets.Count - 1; counter > -1; counter--)
            {
                if (!ambientJets[counter].Exists)
                    ambientJets.RemoveAt(counter);
                else
                    ambientJets[counter].UpdateStatus();
            }

            if (!GTAV_Zombie.UserConfig.WorldPedsFight)
                return;

            if (ambientJetTimer.Enabled && Game.GameTime > ambientJetTimer.Waiter)
            {
                if (ambientJets.Count < 5)
                {
                    // A roll is drawn from 1..1000 once per timer period, while fewer than 5 jets
                    // exist. Only 961..1000 passes, so 40 of 1000 values.
                    int randomness = Utils.GetRandomItem(Enumerable.Range(1, 1000));
                    if (randomness > 960)
                    {
                        var type = Utils.GetRandomItem<LootType>(LootType.Armour);
                        // The jet starts 250 units above a random position around the player and
                        // heads to where the player stands now, carrying one loot item of a
                        // randomly picked type.
                        Vector3 start = Scripts.GetRandomPositionFromEntity(Game.Player.Character) + new Vector3(0, 0, 250);
                        Vector3 dest = Game.Player.Character.Position;
                        var jet = new AmbientJet(start, dest);

                        jet.SetupAirdropInventory(new List<Loot>() { new Loot(type)});
                    }
                }

                ambientJetTimer.Reset();
            }
        }

        public void UpdateAmbientPeds()
        {
            // Unlike UpdateAmbientJets, this returns before pruning when WorldPedsFight is off, so
            // dead ambient peds stay listed until it is enabled.
            if (!GTAV_Zombie.UserConfig.WorldPedsFight)
                return;

            for (int c = ambientPeds.Count - 1; c > -1; c--)
            {
                if (!ambientPeds[c].Exists)
                    ambientPeds.RemoveAt(c);
                else
                    ambientPeds[c].UpdateStatus();
            }

            if (ambientPedTimer.Enabled && Game.GameTime > ambientPedTimer.Waiter)
            {
                if (ambientPeds.Count < 6)
                {
                    // The roll is from 0..999 and only 989..999 passes, so 11 of 1000 values. A
                    // passing roll sends 1 to 5 police cars.
                    int randomness = Utils.GetRandomItem(Enumerable.Range(0, 1000).ToList());
                    if (randomness > 988)
                    {
                        int count = Utils.GetRandomItem(Enumerable.Range(1, 5));
                        for (int i = 0; i < count; i++)
                        {
                            // Each car starts 400 to 899 units along the left vector from the
                            // player's position.
                            Vector3 veh = Game.Player.Character.Position + Utils.LeftVector(Game.Player.Character.Position, Vector3.WorldUp) * Utils.GetRandomItem(Enumerable.Range(400, 500));
                            Vector3 dest = Game.Player.Character.Position;
                            var ped = new AmbientPed(VehicleHash.Police, PedHash.Cop01SMY, veh, dest);
                        }
                    }
                }
                ambientPedTimer.Reset();
            }
        }

        public void UpdateRoadBarriers()
        {
            for (int c = GameObjects.SpawnedRoadBarriers.Count - 1; c > -1; c--)
            {
                if (!GameObjects.SpawnedRoadBarriers[c].Exists)
                    GameObjects.SpawnedRoadBarriers.RemoveAt(c);
                else
                    GameObjects.SpawnedRoadBarriers[c].UpdateStatus();
            }
        }

        private void InitializeRound(int round)
        {
            // Money drops from the previous round are deleted before the new round's settings are
            // loaded into mRoundInfo.
            RemoveMoneyDrops();

            RoundController.GetRoundInfo(round, out mRoundInfo);

            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "FocusOut", "HintCamSounds", 1);

            if (GTAV_Zombie.UserConfig.Music)
            {
                gameSounds.Step();
            }

            // Round indices start at 0, so the Roman numeral shown is round + 1.
            UI.Notify(string.Format("Round {0}", Utils.ToRomanNumeral(round + 1)));

            if (!didRemindPlayer)
            {
                UI.Notify("Press ~r~Z ~w~to open in- game menu.");
                didRemindPlayer = true;
            }

            // Setting this last routes later ticks to UpdateZombiesforRound.
            mRoundInfo.RoundActive = true;
        }

        /// <summary>
        /// The zombie's target is picked at random from every player ped plus ambient peds within
        /// 50 units of the main player. The zombie is told not to collide with the zombies already
        /// alive. The caller must add the result to zombiesAlive itself.
        /// </summary>
        public Zombie CreateZombie(Vector3 pos, int strength)
        {
            List<Ped> peds = new List<Ped>();
            peds.AddRange(players.Select((x) => x.Ped));
            peds.AddRange(ambientPeds.Select((x) => x.Ped).Where(x => x.Position.DistanceTo(mainPlayer.Ped.Position) < 50f));

            var zed = new Zombie(Utils.GetRandomItem(peds), pos, strength);
            zed.SetNoCollisionEntity(zombiesAlive.Select((x) => x.Ped));
            return zed;
        }

        /// <summary>
        /// Same target selection as the overload above, but with a chosen ped model and weapon,
        /// unarmed by default.
        /// </summary>
        public Zombie CreateZombie(Vector3 pos, int strength, PedHash hash, WeaponHash weapon = WeaponHash.Unarmed)
        {
            List<Ped> peds = new List<Ped>();
            peds.AddRange(players.Select((x) => x.Ped));
            peds.AddRange(ambientPeds.Select((x) => x.Ped).Where(x => x.Position.DistanceTo(mainPlayer.Ped.Position) < 50f));

            var zed = new Zombie(Utils.GetRandomItem(peds), pos, strength, hash, weapon);
            zed.SetNoCollisionEntity(zombiesAlive.Select((x) => x.Ped));
            return zed;
        }

        /// <summary>
        /// Resets the round data and clears both this game's and the script-wide GameActive flags.
        /// It deletes every zombie (bodies too), ambient unit, drop, barrier and loot object, then
        /// plays the end-of-game effects. Weather is reset to clear only when the user's Weather
        /// option is on.
        /// </summary>
        public void KillGame()
        {
            mRoundInfo = new RoundInfo();
            GameActive = false;

            KillAllZombies(true);

            RemoveAmbientPeds();
            RemoveAmbientJets();

            RemoveMoneyDrops();
            RemoveRoadBarriers();
            RemoveAirdrops();
            RemoveObjects();

            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_DM_COUNTDOWN_KILL");

            Function.Call(Hash._START_SCREEN_EFFECT, "FocusOut", 0, true);
            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "FocusOut", "HintCamSounds", 1);

            Function.Call((Hash)0x19E00D7322C6F85B, false);

            if (GTAV_Zombie.UserConfig.Weather) World.Weather = Weather.Clear;

            GTAV_Zombie.GameActive = false;
        }

        public void RegisterKill(Player player, Zombie zombie)
        {
            player.AddToKills(1);
            LootFactory.CheckForReward(zombie);

            // Unlike the round-end save, this uses >=, so kills and headshots keep being written
            // during a round equal to the best one.
            if (NetworkStatManager.StatServiceInitialized && currentRound >= NetworkStatManager.BestRound)
            {
                int UserID = Scripts.GetUserID();
                NetworkStatManager.SetPlayerRounds(UserID, currentRound);
                NetworkStatManager.SetPlayerKills(UserID, player.Kills);
                NetworkStatManager.SetPlayerHeadshots(UserID, player.Headshots);
            }
        }

        /// <summary>
        /// Setting a negative value makes the current round end at the next tick where fewer
        /// zombies are alive than the cap.
        /// </summary>
        public void OverrideKillProgression(int newValue)
        {
            mRoundInfo.KillsToProgress = newValue;
        }

        /// <summary>
        /// Clears zombies, ambient units, drops, airdrops and loot, but not road barriers. It then
        /// starts newRound immediately. currentRound is set to newRound + 1, matching what
        /// GameTick's post-increment would leave.
        /// </summary>
        public void OverrideCurrentRound(int newRound)
        {
            mRoundInfo = new RoundInfo();

            KillAllZombies(true);

            RemoveAmbientPeds();
            RemoveAmbientJets();
            RemoveMoneyDrops();
            RemoveAirdrops();
            RemoveObjects();

            UIText.Clear();

            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "MP_WAVE_COMPLETE", "HUD_FRONTEND_DEFAULT_SOUNDSET", 1);

            InitializeRound(newRound);
            currentRound = newRound + 1;
        }

        /// <summary>
        /// By default only living zombies are deleted; dead bodies wait for the delete timer unless
        /// killDead is true.
        /// </summary>
        public void KillAllZombies(bool killDead = false)
        {
            if (killDead)
            {
                zombiesDead.ForEach(item => { item.Ped.MarkAsNoLongerNeeded(); item.Ped.Delete(); });
                zombiesDead.Clear();
            }
            zombiesAlive.ForEach(item => { item.Ped.MarkAsNoLongerNeeded(); item.Ped.Delete(); });
            zombiesAlive.Clear();
        }

        private void RemoveAmbientPeds()
        {
            ambientPeds.ForEach(item => { item.Vehicle.MarkAsNoLongerNeeded(); item.Vehicle.Delete(); 
                item.Ped.MarkAsNoLongerNeeded(); item.Ped.Delete(); });
            ambientPeds.Clear();
        }

        private void RemoveAmbientJets()
        {
            ambientJets.ForEach(item => { item.Vehicle.MarkAsNoLongerNeeded(); item.Vehicle.Delete();
                item.Ped.MarkAsNoLongerNeeded(); item.Ped.Delete(); });
            ambientJets.Clear();
        }

        /// <summary>
        /// Clears spawned loot only; airdrops, money drops and barriers have their own Remove
        /// methods.
        /// </summary>
        public void RemoveObjects()
        {
            GameObjects.SpawnedLoot.ForEach(delegate (Loot item)
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });

            GameObjects.SpawnedLoot.Clear();
        }

        public void RemoveAirdrops()
        {
            GameObjects.SpawnedAirdrops.ForEach(delegate (Airdrop item)
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });

            GameObjects.SpawnedAirdrops.Clear();
        }

        public void RemoveMoneyDrops()
        {
            GameObjects.SpawnedMoneyDrops.ForEach(delegate (MoneyDrop item)
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });

            GameObjects.SpawnedMoneyDrops.Clear();
        }

        public void RemoveRoadBarriers()
        {
            GameObjects.SpawnedRoadBarriers.ForEach(delegate (RoadBarrier item)
            {
                // A barrier's blip is removed only if it has one; the vehicle is then released and
                // deleted.
                item.Vehicle.CurrentBlip?.Remove();
                item.Vehicle.MarkAsNoLongerNeeded();
                item.Vehicle.Delete();
            });

            GameObjects.SpawnedRoadBarriers.Clear();
        }
    }
}
