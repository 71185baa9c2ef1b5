/*
 * Tracks peds the player kills each tick, adds to or takes from the player's balance by
 * relationship group, and floats reward text above each body. Kills this script finds itself go
 * into one list, and kills reported by other code through AddActiveReward go into a second list.
 * Each list has its own timer. While a timer runs, successive kills collapse into one label
 * showing the running total. When the timer lapses, its list is cleared and its dead peds join a
 * handled list, so they are never counted again. Bodies present at start are deleted.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using ScriptBase;

namespace GTAV_CombatHUD
{

    public class GTAV_CombatHUD : Script
    {
        /// <summary>
        /// Holds kills reported through AddActiveReward; it is static so that method can reach it,
        /// and it stays null until an instance has been constructed.
        /// </summary>
        private static List<HUDReward> externalHUDReward;
        /// <summary>
        /// Lapse timers for the local and external streaks; externalTimer is static because
        /// AddActiveReward starts it.
        /// </summary>
        private Timer localTimer;
        private static Timer externalTimer;

        /// <summary>
        /// Peds already handled; MonitorPeds skips them, and nothing ever removes them from this
        /// list.
        /// </summary>
        private List<Ped> deadPeds;
        private List<HUDReward> activeHUDText;
        /// <summary>
        /// Peds seen dead at the player's hand once; finding one here on a later pass is what
        /// creates its floating text.
        /// </summary>
        private List<KeyValuePair<Ped, Vector3>> localPedsLastPos;
        private List<KeyValuePair<Ped, int>> localPedsLastHealth;

        /// <summary>
        /// Count of each list as of the previous Draw, used to detect entries added since then.
        /// </summary>
        private int _lastKillCount;
        private int _externalKillCount;

        public static List<HUDReward> ExternalHUDReward
        {
            get { return externalHUDReward; }
        }

        public GTAV_CombatHUD()
        {
            // Runs before Tick is hooked, so bodies left from before start are gone and are never
            // rewarded.
            DoInitialCleanup();
            this.Tick += OnTick;
            localTimer = new Timer(1650);
            externalTimer = new Timer(1650);
            deadPeds = new List<Ped>();
            activeHUDText = new List<HUDReward>();
            externalHUDReward = new List<HUDReward>();
            localPedsLastPos = new List<KeyValuePair<Ped, Vector3>>();
            localPedsLastHealth = new List<KeyValuePair<Ped, int>>();
        }

        private void DoInitialCleanup()
        {
            foreach (Ped ped in World.GetAllPeds())
            {
                if (ped.IsDead || ped.GetKiller() == Game.Player.Character)
                {
                    ped.MarkAsNoLongerNeeded();
                    ped.Delete();
                }
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Draws only while a game exists and is active and the user has the combat HUD
            // enabled.
            if (ScriptBase.ScriptBase.CurrentGame == null || !ScriptBase.ScriptBase.GameActive || !ScriptBase.ScriptBase.UserConfig.CombatHUD) return;
            Draw();
        }

        public void Draw()
        {
            // The streak has ended: dead peds move to deadPeds so MonitorPeds will not count them
            // again, and the list empties so the next kill starts back at +100.
            if (localTimer.Enabled && Game.GameTime > localTimer.Waiter)
            {
                activeHUDText.Where(x => x.Ped.IsDead).ToList().ForEach(x => deadPeds.Add(x.Ped));
                activeHUDText.Clear();
                localTimer.Enabled = false;
            }

            if (externalTimer.Enabled && Game.GameTime > externalTimer.Waiter)
            {
                externalHUDReward.Where(x => x.Ped.IsDead).ToList().ForEach(x => deadPeds.Add(x.Ped));
                externalHUDReward.Clear();
                externalTimer.Enabled = false;
            }

            for (int i = 0; i < activeHUDText.Count; i++)
            {
                // When entries were added since the last Draw, only the newest stays shown and is
                // relabelled with the streak total; three kills inside one window leave the third
                // showing +300 and hide the first two.
                if (activeHUDText.Count > _lastKillCount)
                {
                    if (i == activeHUDText.Count - 1)
                    {
                        activeHUDText[i].Text = $"+{100 * activeHUDText.Count}";
                        _lastKillCount = activeHUDText.Count();
                    }
                    else
                    {
                        activeHUDText[i].Display = false;
                    }
                }


                if (activeHUDText[i].Display)
                {
                    bool status;
                    activeHUDText[i].UpdateStatus(out status);
                    // If UpdateStatus reports false, the entry is hidden and its ped is marked
                    // handled.
                    if (status) continue;
                    activeHUDText[i].Display = false;
                    deadPeds.Add(activeHUDText[i].Ped);
                }

            }

            // Collapses externally reported kills the same way and labels the total as a vehicle
            // kill.
            for (int i = 0; i < externalHUDReward.Count; i++)
            {
                if (externalHUDReward.Count > _externalKillCount)
                {
                    if (i == externalHUDReward.Count - 1)
                    {
                        externalHUDReward[i].Text = $"+{100 * externalHUDReward.Count}\n~g~Vehicle Kill!";
                        _externalKillCount = externalHUDReward.Count();
                    }
                    else
                    {
                        externalHUDReward[i].Display = false;
                    }
                }


                if (externalHUDReward[i].Display)
                {
                    bool status;
                    externalHUDReward[i].UpdateStatus(out status);
                    if (status) continue;
                    externalHUDReward[i].Display = false;
                    deadPeds.Add(externalHUDReward[i].Ped);
                }
            }

            // Stores the counts so the next Draw relabels only when new entries arrive.
            _externalKillCount = externalHUDReward.Count;
            _lastKillCount = activeHUDText.Count;

            MonitorPeds();
        }

        private void MonitorPeds()
        {
            Ped player = Game.Player.Character;
            Ped[] peds = World.GetAllPeds();
            foreach(var ped in peds)
            {
                // Skips the player and any ped that is already handled or already has a label.
                if (ped.Handle == player.Handle || deadPeds.Any(item => item.Handle == ped.Handle) || activeHUDText.Any(item => item.Ped.Handle == ped.Handle)) continue;
                if (ped.GetKiller() == player)
                {
                    // Any ped outside the zombie relationship group counts as friendly; killing
                    // one costs 50, and a zombie earns 50.
                    var friendly = ped.RelationshipGroup != ScriptBase.ScriptBase.ZombieRelationshipGroup;

                    //Handling zombie friendly fire
                    if (friendly) ScriptBase.ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(50);
                    else ScriptBase.ScriptBase.CurrentGame.MainPlayer.AddToBalance(50);

                    KeyValuePair<Ped, Vector3> oldPedData = localPedsLastPos.Find(item => item.Key.Handle == ped.Handle);
                    // The first sighting only records the ped; the label is built on a later tick,
                    // once the ped is found in localPedsLastPos.
                    if (oldPedData.Key != null)
                    {
                        Vector3 headPos;
                        // People in a helicopter get a fixed lift of 0.8; everyone else gets the
                        // offset from the ped's position to its head bone, raised by 0.3.
                        if (ped.IsInVehicle() && Function.Call<bool>(Hash.IS_THIS_MODEL_A_HELI ,ped.CurrentVehicle.Model.Hash))
                        {
                            headPos = new Vector3(0f, 0f, 0.8f);
                        }
                        else
                        {
                            var headId = new OutputArgument();
                            Function.Call<bool>(Hash.GET_PED_HEAD_BONE_INDEX, ped.Handle, headId);
                            headPos = Vector3.Subtract(ped.GetBoneCoord((Bone)headId.GetResult<int>()), ped.Position);
                            headPos.Z += 0.3f;
                        }
                        string text;
                        // Friendly kills show a dash, but Draw replaces the newest entry's text
                        // with the streak total.
                        if (!friendly) text = $"+100";
                        else text = "-";
                        var hudReward = new HUDReward(text, ped, oldPedData.Key.Position, Color.Red, GTA.Font.ChaletComprimeCologne, headPos);
                        activeHUDText.Add(hudReward);
                        localTimer.Start();
                    }
                    else localPedsLastPos.Add(new KeyValuePair<Ped, Vector3>(ped, ped.Position));
                }
            }
        }

        /// <summary>
        /// Needs an existing instance, because the list and externalTimer are created in the
        /// constructor. The text is anchored at the head bone's coordinates, and Draw collapses it
        /// with the other external rewards.
        /// </summary>
        public static void AddActiveReward(string text, Color color, Ped ped, string subtitle = null)
        {
            var headId = new OutputArgument();
            Function.Call<bool>( Hash.GET_PED_HEAD_BONE_INDEX, ped.Handle, headId);
            externalHUDReward.Add(new HUDReward(text, ped, ped.GetBoneCoord((Bone)headId.GetResult<int>()), color));
            externalTimer.Start();
        }
    }
}
