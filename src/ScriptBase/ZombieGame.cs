/*
 * Runs one zombie survival session from the host script's per-frame calls. GameTick suppresses
 * police, watches for player death, starts each round from RoundController data and moves zombies
 * from zombiesAlive to zombiesDead as they die; each death lowers the round's kill counter.
 * UpdateZombiesforRound spawns waves until that counter drops below zero, then ends the round,
 * holds a blocking intermission and leaves RoundActive false so the next tick starts the next
 * round. Separate public Update methods poll shared ObjectManager lists and the ambient police and
 * jet spawns. KillGame and OverrideCurrentRound share the same teardown of zombies, ambient
 * entities and pickups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GTA;
using GTA.Native;
using GTA.Math;
using ScriptBase.GameManagement;
using ScriptBase.GameEntities;
using ScriptBase.GameObjects;
using ScriptBase.UIManagement;
using UIText = ScriptBase.UIManagement.UIText;
using ScriptBase.Structs;
using Network;
using ScriptBase.Enums;
using Player = ScriptBase.GameEntities.Player;

namespace ScriptBase
{
    /// <summary>
    /// An instance of a zombie game.
    /// </summary>
	public class ZombieGame
    {
        /// <summary>
        /// Batches deletion of dead zombie peds. UpdateZombiesforRound deletes everything in
        /// zombiesDead once game time passes this timer's Waiter, 20000 ms after start, so bodies
        /// stay in the world for a while.
        /// </summary>
        private Timer deletePedTimer = new Timer(20000);

        /// <summary>
        /// Index of the next round InitializeRound will receive. Because GameTick passes it with a
        /// post-increment, it stays one above the running round's index. Game over therefore
        /// reports currentRound - 1 rounds survived.
        /// </summary>
        private int currentRound;
        private bool gameActive;
        /// <summary>
        /// Intermission countdown in seconds. RoundIntermission steps it down from 20.
        /// </summary>
        private int timeoutWaiter;
        /// <summary>
        /// Handle of the "Score to beat" notification, which GameTick removes when msgTimer runs
        /// out.
        /// </summary>
        private int msgHandle;

        private List<Player> players = new List<Player>();
        private Player mainPlayer;

        private List<Zombie> zombiesAlive = new List<Zombie>();
        private List<Zombie> zombiesDead = new List<Zombie>();
        private RoundInfo mRoundInfo;

        private List<AmbientPed> ambientPeds = new List<AmbientPed>();
        private List<AmbientJet> ambientJets = new List<AmbientJet>();

        private MusicController gameSounds;

        private Timer ambientPedTimer;
        private Timer ambientJetTimer;
        private Timer msgTimer;

        /// <summary>
        /// Ensures the score-to-beat message and the menu hint are shown only on the first
        /// InitializeRound call of this game.
        /// </summary>
        private bool didRemindPlayer = false;

        public int CurrentRound { get { return currentRound; } }
        public bool GameActive { get { return gameActive; } set { gameActive = value; } }
        public RoundInfo RoundInfo { get { return mRoundInfo; } }
        public Player MainPlayer { get { return mainPlayer; } }
        public List<Player> Players { get { return players; } }
        public List<Zombie> ZombiesAlive { get { return zombiesAlive; } }
        public List<Zombie> ZombiesDead { get { return zombiesDead; } }
        public List<AmbientPed> AmbientPeds { get { return ambientPeds; } }
        public List<AmbientJet> AmbientJets { get { return ambientJets; } }

        /// <summary>
        /// Finds the main player by matching each Player's Ped to the local game character. It
        /// starts the ambient and delete timers; msgTimer is left stopped until the score message
        /// is shown. The music queue always begins with the first-wave cue, followed by the other
        /// cues in random order. The two flags are accepted but not read in this constructor.
        /// </summary>
        public ZombieGame(List<Player> players, bool enablemusic = true, bool enableragdoll = true)
        {
            this.players = players;
            mainPlayer = players.Find(item => item.Ped == Game.Player.Character);
            mRoundInfo = new RoundInfo();
            ambientPedTimer = new Timer(10000);
            ambientJetTimer = new Timer(10000);
            msgTimer = new Timer(14000);

            ambientPedTimer.Start();
            ambientJetTimer.Start();
            deletePedTimer.Start();

            gameSounds = new MusicController();

            gameSounds.AddItem("SM_W1_START_ALL");
            // OrderBy with a fresh Guid per element gives a random shuffle of the cue names.
            var randomList = new List<string>() { "SM_W2_START", "SM_W3_START", "SM_W5_START", "SM_W6_START", "SM_W7_START", "SM_W8_START", "SM_W9_START", "SM_W10_START" }.OrderBy(a => Guid.NewGuid());
            gameSounds.AddRange(randomList.ToList());

            GameActive = true;
        }

        public void GameTick() //so that the ZombieGame code will be separate from the ZombieMode code. 
        {
            // These police suppression calls are repeated on every tick, even when no game is
            // active.
            Function.Call(Hash.SET_CREATE_RANDOM_COPS, 0f);
            Function.Call(Hash.DISTANT_COP_CAR_SIRENS, 0);
            Function.Call(Hash.SET_POLICE_IGNORE_PLAYER, Game.Player.Handle, 0, 0);
            Function.Call(Hash.SET_DISPATCH_COPS_FOR_PLAYER, Game.Player.Handle, 0, 0);

            if(msgTimer.Enabled)
            {
                // Closes the score-to-beat notification 14 s after InitializeRound started
                // msgTimer, and disables the timer so this runs once.
                if(Game.GameTime > msgTimer.Waiter)
                {
                    Function.Call(Hash.REMOVE_NOTIFICATION, msgHandle);
                    msgTimer.Enabled = false;
                }
            }

            if (GameActive)
            {
                UpdatePlayers();

                // UpdatePlayers may call KillGame on a player death, which clears GameActive;
                // returning here keeps a finished game from starting another round.
                if (!GameActive) return;

                // With round 0, InitializeRound(0) runs and currentRound becomes 1. Until
                // RoundActive is set again, each tick starts a new round.
                if (!mRoundInfo.RoundActive)
                    InitializeRound(currentRound++);
                else
                    UpdateZombiesforRound();

                Player plyr = null;
                // Iterates backwards because dead zombies are removed from zombiesAlive inside the
                // loop. A forward loop would skip the element after each removal.
                for (int i = zombiesAlive.Count - 1; i > -1; i--) //update the zombies alive
                {
                    // Zombie.Update may report through plyr which player killed it. plyr is
                    // reassigned for every zombie, so it refers to the current one only.
                    zombiesAlive[i].Update(ref players, out plyr);
                    if (zombiesAlive[i].IsDead)
                    {
                        if (plyr != null && plyr.Ped.Handle != 0)//if they have a killer, wasted.
                        {
                            OutputArgument headShotResult = new OutputArgument();
                            // The native writes the last damaged bone into headShotResult. A head
                            // bone adds a headshot before RegisterKill, so the saved stats already
                            // include it.
                            if (Function.Call<bool>(Hash.GET_PED_LAST_DAMAGE_BONE, zombiesAlive[i].Ped.Handle, headShotResult))
                            {
                                if (headShotResult.GetResult<int>() == (int)Bone.SKEL_Head)
                                {
                                    plyr.AddToHeadshots(1);
                                }
                            }

                            RegisterKill(plyr, zombiesAlive[i]);
                        }
                        zombiesDead.Add(zombiesAlive[i]);
                        zombiesAlive.Remove(zombiesAlive[i]);

                        // The counter drops for every zombie death, even without a killer player.
                        // Once it drops below zero, UpdateZombiesforRound ends the round.
                        mRoundInfo.KillsToProgress--;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the script for up to 20 one-second waits, stopping early if the game ends. It
        /// shows a notification at 20 and a subtitle countdown from 10 down to 1.
        /// </summary>
        private void RoundIntermission()
        {
            for (timeoutWaiter = 20; timeoutWaiter > 0; timeoutWaiter--)
            {
                if (!gameActive) break;
                switch (timeoutWaiter)
                {
                    case 20:
                        UI.Notify("Intermission");
                        break;
                    case 0:
                        return;
                    default:
                        if (timeoutWaiter <= 10)
                            UI.ShowSubtitle(String.Format("Round starting in: {0}", timeoutWaiter));
                        break;
                }
                Script.Wait(1000);
            }
        }

        /// <summary>
        /// Makes every world ped outside the zombie, player and ambient relationship groups, and
        /// not the local player, flee from the first alive zombie. Peds already fleeing are left
        /// alone. If no zombies are alive, the inner loop does nothing. The density multipliers
        /// only apply for the current frame, so this must be called every frame.
        /// </summary>
        public void UpdateGameArea()
        {
            var peds = World.GetAllPeds();
            int[] filter = { ScriptBase.ZombieRelationshipGroup, ScriptBase.PlayerRelationshipGroup, ScriptBase.AmbientRelationshipGroup };
            foreach (var ped in peds)
            {
                if (filter.Any(x => ped.RelationshipGroup == x) || ped.Handle == Game.Player.Character.Handle)
                    continue;
                // Both paths break out, so only zombiesAlive[0] is ever used as the threat.
                foreach (var zombie in zombiesAlive)
                {
                    if (Function.Call<bool>(Hash.IS_PED_FLEEING, ped.Handle))
                        break;
                    ped.Task.FleeFrom(zombie.Ped);
                    break;
                }
            }


            Function.Call(Hash.SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
            Function.Call(Hash.SET_PED_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
        }

        /// <summary>
        /// A dead player whose stored Model differs from the ped's model has been replaced, for
        /// example after the character was swapped. It is rebound to the current character, its
        /// weapons are given back, and the loop stops. Otherwise the death ends the game. Living
        /// players just refresh their status.
        /// </summary>
        private void UpdatePlayers()
        {
            foreach (var player in players)
            {
                if (player.Ped.IsDead)
                {
                    if (player.Ped.Model != player.Model)
                    {
                        player.Ped = Game.Player.Character;
                        player.Model = player.Ped.Model;
                        player.Weapons.ForEach(item => player.Ped.Weapons.Give(item.Key, item.Value, false, true));
                        break;
                    }

                    UI.Notify("Game Over");
                    KillGame();

                    // Scans player slots 0 to 31, skipping slots without an existing ped. It
                    // prints kills and rounds only for slots whose ped matches a Player of this
                    // game.
                    for (int i = 0; i < 32; i++)
                    {
                        Ped p = Function.Call<Ped>(Hash.GET_PLAYER_PED, i);
                        if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p.Handle)) 
                        {
                            Player foundPlayer = players.Find(item => item.Ped.Handle == p.Handle);
                            if(foundPlayer != null)
                            {
                                string name = Function.Call<string>(Hash.GET_PLAYER_NAME, i);
                                int rounds = currentRound - 1;

                                UI.Notify(String.Format("- {0} -\nKills: {1}\nRounds Survived: {2}",
                                                        name,
                                                        foundPlayer.Kills,
                                                        rounds));
                            }

                            
                        }
                    }
                    
                }
                else
                {
                    player.UpdateStatus();
                }
            }
        }



        /// <summary>
        /// Dead bodies are cleared on the timer first. Then, only while fewer zombies are alive
        /// than MaxSpawnedEnemies, the method either ends the round or spawns a new wave.
        /// </summary>
        private void UpdateZombiesforRound() 
        {
            if(deletePedTimer.Enabled)
            {
                if (Game.GameTime > deletePedTimer.Waiter)
                {
                    zombiesDead.ForEach(item => item.Delete());
                    zombiesDead.Clear();
                    deletePedTimer.Reset();
                }
            }
            

            if (zombiesAlive.Count < mRoundInfo.MaxSpawnedEnemies)
            {
                // The round ends only when the counter is negative, meaning one kill past zero.
                // Zombies still alive are deleted, while dead ones stay for the delete timer.
                if (mRoundInfo.KillsToProgress < 0)
                {
                    // Script.Wait blocks this script, so the short pause and RoundIntermission
                    // hold up every other per-tick update.
                    Script.Wait(1200);
                    mRoundInfo.RoundActive = false;
                    KillAllZombies(false);
                    UIText.Clear();
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "MP_WAVE_COMPLETE", "HUD_FRONTEND_DEFAULT_SOUNDSET", 1);
                    
                    //lol i check it during kills as well but this will fix the case if a player only kills 1 guy a round
                    //and we do need to check here since kills are treated separately per player, not per game
                    if (NetworkStatManager.Initialized && currentRound > NetworkStatManager.BestRound) 
                    {
                        int uid = Scripts.GetUserID();
                        NetworkStatManager.SetPlayerRounds(uid, currentRound);
                    }
                    // After the intermission returns, RoundActive is still false, so the next
                    // GameTick calls InitializeRound.
                    RoundIntermission();
                }
                else
                {
                    // Example: KillsToProgress 5, max 10, 2 alive gives wave 3, and the loop
                    // spawns 4 zombies. With KillsToProgress 20, max 10, 2 alive, wave is 10 - 2 -
                    // 1 = 7, which spawns 8 and fills the cap of 10 exactly.
                    int wave = mRoundInfo.KillsToProgress < mRoundInfo.MaxSpawnedEnemies ?
                        mRoundInfo.KillsToProgress - zombiesAlive.Count :
                        mRoundInfo.MaxSpawnedEnemies - zombiesAlive.Count - 1;

                    for (int i = 0; i <= wave; i++)
                    {
                        // Each spawn is followed by a wait of at least 200 ms. Script.Wait(0)
                        // yields one frame at a time until the deadline passes.
                        DateTime timeOuter = DateTime.Now + new TimeSpan(0, 0, 0, 0, 200);
                        if (mRoundInfo.SpecialRound)
                        {
                            // New zombies spawn at a random player's position, using the round's
                            // maximum strength.
                            zombiesAlive.Add(CreateZombie(
                               Utils.GetRandomItem(players).Ped.Position,
                               mRoundInfo.MaxEnemyStrength
                               ));
                        }
                        else
                            zombiesAlive.Add(CreateZombie(Utils.GetRandomItem(players).Ped.Position, mRoundInfo.MaxEnemyStrength));

                        while (DateTime.Now <= timeOuter) Script.Wait(0);
                    }
                }
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt keeps the remaining indices valid. A loot item whose
        /// UpdateStatus reports failure is dropped from the shared list, and the on-screen text is
        /// cleared.
        /// </summary>
        public void UpdateLoot()
        {
            if (ObjectManager.SpawnedLoot.Count < 1) return;

            for (int i = ObjectManager.SpawnedLoot.Count - 1; i > -1; i--)
            {
                bool success;
                ObjectManager.SpawnedLoot[i].UpdateStatus(out success);

                if (!success)
                {
                    UIText.Clear();
                    ObjectManager.SpawnedLoot.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Same backward scan as UpdateLoot, without clearing UI text.
        /// </summary>
        public void UpdateMoneyDrop()
        {
            if (ObjectManager.SpawnedMoneyDrops.Count < 1) return;

            for (int i = ObjectManager.SpawnedMoneyDrops.Count - 1; i > -1; i--)
            {
                bool success;
                ObjectManager.SpawnedMoneyDrops[i].UpdateStatus(out success);

                if (!success)
                {
                    ObjectManager.SpawnedMoneyDrops.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// An airdrop is removed only when UpdateStatus fails and it has also been picked up. A
        /// failed but unpicked airdrop stays in the list and is polled again.
        /// </summary>
        public void UpdateAirdrop()
        {
            if (ObjectManager.SpawnedAirdrops.Count < 1) return;

            for (int i = ObjectManager.SpawnedAirdrops.Count - 1; i > -1; i--)
            {
                bool success;
                ObjectManager.SpawnedAirdrops[i].UpdateStatus(out success);

                if (!success && ObjectManager.SpawnedAirdrops[i].PickedUp)
                {
                    UIText.Clear();
                    ObjectManager.SpawnedAirdrops.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Drops each missile from the shared list once its UpdateStatus reports failure.
        /// </summary>
        public void UpdateMissle()
        {
            if (ObjectManager.SpawnedMissiles.Count < 1) return;

            for (int i = ObjectManager.SpawnedMissiles.Count - 1; i > -1; i--)
            {
                bool success;
                ObjectManager.SpawnedMissiles[i].UpdateStatus(out success);

                if(!success)
                {
                    ObjectManager.SpawnedMissiles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Jets that no longer exist are pruned even when WorldPedsFight is off. Spawning only
        /// happens when it is on.
        /// </summary>
        public void UpdateAmbientJets()
        {
            for (int i = ambientJets.Count - 1; i > -1; i--)
            {
                if (!ambientJets[i].Exists)
                    ambientJets.RemoveAt(i);
                else
                    ambientJets[i].UpdateStatus();
            }

            if (!ScriptBase.UserConfig.WorldPedsFight) return;

            if (ambientJetTimer.Enabled == true)
            {
                if (Game.GameTime > ambientJetTimer.Waiter)
                {
                    // Every 10 s, while fewer than 5 jets exist, a draw from 1 to 1000 above 960
                    // spawns one jet: 40 of 1000 values, a 4% chance.
                    if (ambientJets.Count < 5)
                    {
                        var spawnJetRandom = Utils.GetRandomItem(Enumerable.Range(1, 1000));

                        if (spawnJetRandom > 960)
                        {
                            var lootItem = Utils.GetRandomItem<LootType>(LootType.Armour);
                            Vector3 startpos = Scripts.GetRandomPositionFromEntity(Game.Player.Character);
                            Vector3 endpos = Game.Player.Character.Position;

                            // The jet starts 250 units above a random point near the player, flies
                            // toward the player's current position and carries one loot item.
                            AmbientJet newPlane = new AmbientJet(startpos + new Vector3(0, 0, 250), endpos);
                            newPlane.SetupAirdropInventory(new List<Loot>() { new Loot(lootItem) });
                        }
                    }
                    ambientJetTimer.Reset();
                }
            }
        }

        public void UpdateAmbientPeds()
        {
            // Unlike the jets, nothing here is pruned or updated while WorldPedsFight is off.
            if (!ScriptBase.UserConfig.WorldPedsFight) return;

            for (int i = ambientPeds.Count - 1; i > -1; i--)
            {
                if (!ambientPeds[i].Exists)
                    ambientPeds.RemoveAt(i);
                else
                    ambientPeds[i].UpdateStatus();
            }

            if (ambientPedTimer.Enabled == true)
            {
                if (Game.GameTime > ambientPedTimer.Waiter)
                {
                    if (ambientPeds.Count < 6)
                    {
                        // The values are 0 to 999, so only 989 to 999 pass: 11 of 1000 checks,
                        // roughly 1.1% per 10 s interval, while fewer than 6 ambient peds exist.
                        var spawnPedRandom = Utils.GetRandomItem(Enumerable.Range(0, 1000).ToList());
                        if (spawnPedRandom > 988)
                        {
                            // Enumerable.Range(1, 5) yields 1 to 5, which is the number of police
                            // units in the group.
                            int count = Utils.GetRandomItem(Enumerable.Range(1, 5));
                            for (int i = 0; i < count; i++)
                            {
                                // Range(400, 500) yields distances of 400 to 899. Each unit is
                                // placed that far from the player along Utils.LeftVector and is
                                // heading to the player's position.
                                Vector3 startpos = Game.Player.Character.Position + Utils.LeftVector(Game.Player.Character.Position, Vector3.WorldUp) * Utils.GetRandomItem(Enumerable.Range(400, 500));
                                AmbientPed newPed = new AmbientPed(VehicleHash.Police, PedHash.Cop01SMY, startpos, Game.Player.Character.Position);
                            }
                        }
                    }
                    ambientPedTimer.Reset();
                }
            }
        }

        /// <summary>
        /// Clears leftover money drops, then loads round data into mRoundInfo through the out
        /// parameter. It plays the round cue, advances the music if enabled and announces the round
        /// in Roman numerals, one-based. RoundActive is set last, so the following ticks spawn
        /// zombies instead of re-initializing.
        /// </summary>
        private void InitializeRound(int round)
        {
            RemoveMoneyDrops();

            RoundController.GetRoundInfo(round, out mRoundInfo);

            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "FocusOut", "HintCamSounds", 1);
            if (ScriptBase.UserConfig.Music)
            {
                gameSounds.Step(0);
            }

            UI.Notify(string.Format("Round {0}", Utils.ToRomanNumeral(round + 1)));


            if (!didRemindPlayer)
            {
                // GetTopUser is called before the Initialized check. The message is built only
                // when stats are initialized and a top user is returned.
                var globalBestUserInfo = NetworkStatManager.GetTopUser();
                if(NetworkStatManager.Initialized && globalBestUserInfo != null)
                {

                    Function.Call(Hash._SET_NOTIFICATION_TEXT_ENTRY, "STRING");
                    
                    Function.Call(Hash._ADD_TEXT_COMPONENT_STRING, string.Format("~y~Personal Best: ~w~Round {0}\n~y~Best Round (Global):\n~w~{1}: Round {2}",
                                                                                    NetworkStatManager.BestRound, 
                                                                                    globalBestUserInfo.Username,
                                                                                    globalBestUserInfo.BestRound));
                    
                    // The returned handle is kept so GameTick can remove this notification once
                    // msgTimer expires.
                    msgHandle = Function.Call<int>(Hash._SET_NOTIFICATION_MESSAGE, "CHAR_FILMNOIR", "CHAR_FILMNOIR", false, 4, "Score to beat", "");
                    Function.Call(Hash._DRAW_NOTIFICATION, false, true);
                    msgTimer.Start();
                }

                UI.Notify("Press ~r~Z ~w~to open in- game menu.");

                didRemindPlayer = true;
            }
            mRoundInfo.RoundActive = true;
        }

        /// <summary>
        /// Picks the zombie's target at random from all player peds plus ambient peds within 50
        /// units of the main player. It then disables collision with the zombies already alive. The
        /// new zombie is not yet in zombiesAlive, and the caller adds it.
        /// </summary>
        public Zombie CreateZombie(Vector3 pos, int strength)
        {
            //lets make them fight with ambient peds for extra chaos
            
            var apLst = new List<Ped>();
            apLst.AddRange(players.Select(x => x.Ped));
            apLst.AddRange(ambientPeds.Select(x => x.Ped).Where(x => x.Position.DistanceTo(mainPlayer.Ped.Position) < 50f));

            
            Zombie newZomb = new Zombie( //pick a player to start at
                Utils.GetRandomItem(apLst),
                pos,
                strength
                );
            
            
            
            newZomb.SetNoCollisionEntity(zombiesAlive.Select(x => x.Ped), false);
            return newZomb;
        }

        /// <summary>
        /// Same target selection and collision setup as the other overload, with an explicit ped
        /// model and weapon passed to Zombie.
        /// </summary>
        public Zombie CreateZombie(Vector3 pos, int strength, PedHash hash, WeaponHash weapon = WeaponHash.Unarmed)
        {
            //lets make them fight with ambient peds for extra chaos

            var apLst = new List<Ped>();
            apLst.AddRange(players.Select(x => x.Ped));
            apLst.AddRange(ambientPeds.Select(x => x.Ped).Where(x => x.Position.DistanceTo(mainPlayer.Ped.Position) < 50f));


            Zombie newZomb = new Zombie( //pick a player to start at
                Utils.GetRandomItem(apLst),
                pos,
                strength,
                hash,
                weapon
                );
           
            newZomb.SetNoCollisionEntity(zombiesAlive.Select(x => x.Ped), false);
            return newZomb;
        }

        /// <summary>
        /// Full teardown: deletes both alive and dead zombies, ambient peds and jets, and all
        /// pickups. It plays the end-of-game effects and clears the global ScriptBase.GameActive
        /// flag as well as this instance's flag.
        /// </summary>
        public void KillGame()
        {
            mRoundInfo = new RoundInfo();
            GameActive = false;
            KillAllZombies(true);
            RemoveAmbientPeds();
            RemoveAmbientJets();
            RemoveMoneyDrops();
            RemoveAirdrops();
            RemoveObjects();

            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_DM_COUNTDOWN_KILL");
            Function.Call(Hash._START_SCREEN_EFFECT, "FocusOut", 0, true);
            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "FocusOut", "HintCamSounds", 1);
            Function.Call((Hash)1864505033887250523UL, false);

            // The weather is reset only when the user config lets the mode control weather.
            if (ScriptBase.UserConfig.Weather)
                World.Weather = Weather.Clear;

            ScriptBase.GameActive = false;
        }

        /// <summary>
        /// Credits the kill, lets LootFactory decide on a drop for the zombie, and pushes rounds,
        /// kills and headshots to network stats. This happens only when the round reaches at least
        /// the stored best round.
        /// </summary>
        public void RegisterKill(Player player, Zombie zombie)
        {
            player.AddToKills(1);
            LootFactory.CheckForReward(zombie);

            if (NetworkStatManager.Initialized && currentRound >= NetworkStatManager.BestRound)
            {
                int uid = Scripts.GetUserID();
                NetworkStatManager.SetPlayerRounds(uid, currentRound);
                NetworkStatManager.SetPlayerKills(uid, player.Kills);
                NetworkStatManager.SetPlayerHeadshots(uid, player.Headshots);
            }
        }

        /// <summary>
        /// The value is used as is. A negative value ends the round the next time
        /// UpdateZombiesforRound finds fewer zombies alive than the cap.
        /// </summary>
        public void OverrideKillProgression(int newValue)
        {
            mRoundInfo.KillsToProgress = newValue;
        }

        /// <summary>
        /// Clears the current state, starts newRound directly, and then sets currentRound to
        /// newRound + 1. This keeps the same one-ahead relation that GameTick's post-increment
        /// produces.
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
        /// With killDead false, only alive zombies are deleted. The dead list is left for the
        /// delete timer, as at the end of each round.
        /// </summary>
        public void KillAllZombies(bool killDead = false)
        {
            if(killDead)
            {
                zombiesDead.ForEach(item =>
                {
                    item.Ped.MarkAsNoLongerNeeded();
                    item.Ped.Delete();
                });
                zombiesDead.Clear();
            }
            
            zombiesAlive.ForEach(item =>
            {
                item.Ped.MarkAsNoLongerNeeded();
                item.Ped.Delete();
            });
            zombiesAlive.Clear();
        }

        /// <summary>
        /// Each ambient entry owns a vehicle and a ped. Both are released and deleted before the
        /// list is cleared.
        /// </summary>
        private void RemoveAmbientPeds()
        {
            ambientPeds.ForEach(item =>
            {
                item.Vehicle.MarkAsNoLongerNeeded();
                item.Vehicle.Delete();
                item.Ped.MarkAsNoLongerNeeded();
                item.Ped.Delete();
            });

            ambientPeds.Clear();
        }

        private void RemoveAmbientJets()
        {
            ambientJets.ForEach(item =>
            {
                item.Vehicle.MarkAsNoLongerNeeded();
                item.Vehicle.Delete();
                item.Ped.MarkAsNoLongerNeeded();
                item.Ped.Delete();
            });

            ambientJets.Clear();
        }

        /// <summary>
        /// Only the loot list is cleared here. Airdrops and money drops have their own remove
        /// methods.
        /// </summary>
        public void RemoveObjects()
        {
            ObjectManager.SpawnedLoot.ForEach(item =>
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });
            ObjectManager.SpawnedLoot.Clear();
        }

        public void RemoveAirdrops()
        {
            ObjectManager.SpawnedAirdrops.ForEach(item =>
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });
            ObjectManager.SpawnedAirdrops.Clear();
        }

        public void RemoveMoneyDrops()
        {
            ObjectManager.SpawnedMoneyDrops.ForEach(item =>
            {
                item.PickupObject.MarkAsNoLongerNeeded();
                item.PickupObject.Delete();
            });
            ObjectManager.SpawnedMoneyDrops.Clear();
        }
    }
}
