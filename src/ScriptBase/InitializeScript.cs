/*
 * Starts a game session. It fades the screen out and gathers the local player plus any player peds
 * within 2000 units. Each player gets 100 health, a weapon loadout, 15000 starting cash and damage
 * proofs. It then builds the ZombieGame with the ini's music and ragdoll settings, optionally sets
 * storm weather, fades back in and raises GameActive.
 */
using GTA;
using System.Collections.Generic;
using System.Linq;
using ScriptBase.GameObjects;
using ScriptBase.GameEntities;
using ScriptBase.UIManagement;
using ScriptBase.Structs;
using GTA.Native;

namespace ScriptBase
{
    public class InitializeScript {
        public static bool devMode = false;
        public static bool onlineMode = false;
        public static void InitializeGame()
        {
            Scripts.FadeOutScreen(1000, 1000);

            List<GameEntities.Player> players = new List<GameEntities.Player>();
            players.Add(new GameEntities.Player(Game.Player.Character));

            World.GetNearbyPeds(Game.Player.Character, 2000f)
                .Where(item => item.IsPlayer).ToList()
                .ForEach(item => players.Add(new GameEntities.Player(item.Handle)));

            players.ForEach(item => {
                item.Ped.Health = 100;
                item.InitializeWeaponLoadout();
                item.AddToBalance(15000);
                Utils.SetDamageProofs(item.Ped, false, true, true,false, false, false);
            });

            ScriptBase.CurrentGame = new ZombieGame(players, ScriptBase.UserConfig.Music, ScriptBase.UserConfig.Ragdoll);

            if (ScriptBase.UserConfig.Weather) SetWeather();
            if (devMode)
            {
                players[0].Ped.IsInvincible = true;
                // In dev mode only players[0], the local player added first, gets the extra cash,
                // which brings that player to 65000.
                players[0].AddToBalance(50000);
            }
            Function.Call(Hash._START_SCREEN_EFFECT, "FocusOut", 0, true);
            Function.Call((Hash)0x19E00D7322C6F85B, true);
            Scripts.FadeInScreen(200, 2000);
            // This is set last, so the tick handlers in ScriptBase and HelperScript, which check
            // GameActive, never reach CurrentGame before it is assigned above.
            ScriptBase.GameActive = true;
        }

        public static void SetWeather()
        {
            World.Weather = Weather.ThunderStorm;
            Function.Call(Hash.SET_WIND, 1.0);
            Function.Call(Hash.SET_WIND_SPEED, 11.99);
            Function.Call(Hash.SET_WIND_DIRECTION, 2.92);
        }
    }
}
