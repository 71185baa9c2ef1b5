/*
 * Starts a zombie game. Behind a screen fade it gathers the local player and nearby player peds
 * and outfits each one. It then builds the ZombieGame and applies the optional weather and dev
 * settings. Last it fades back in and sets GTAV_Zombie.GameActive, so the tick handlers only ever
 * see a fully built game.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using GTAV_Zombie.Enums;
using GTAV_Zombie.Structs;

namespace GTAV_Zombie
{
    public class InitializeScript
    {
        public static bool devMode = false;

        public static bool onlineMode = false;

        public static void InitializeGame()
        {
            Scripts.FadeOutScreen(1000, 1000);
            List<Player> players = new List<Player>();
            players.Add(new Player(Game.Player.Character));


            // Nearby peds flagged as players are appended after the local character, so players[0]
            // is always the local player, which the devMode block relies on.
            Enumerable.Where(World.GetNearbyPeds(Game.Player.Character, 2000), item => item.IsPlayer)
                      .ToList()
                      .ForEach(item => players.Add(new Player(item.Handle)));

            players.ForEach(item =>
            {
                item.Ped.Health = 100;
                item.InitializeWeaponLoadout();
                item.AddToBalance(15000);
                Utils.SetDamageProofs(item.Ped, false, true, true, false, false, false);
            });

            GTAV_Zombie.CurrentGame = new ZombieGame(players, GTAV_Zombie.UserConfig.Music, GTAV_Zombie.UserConfig.Ragdoll);


            if (GTAV_Zombie.UserConfig.Weather == true)
                SetWeather();

            if (devMode == true)
            {
                players[0].Ped.IsInvincible = true;
                players[0].AddToBalance(50000);
            }

            Function.Call(Hash._START_SCREEN_EFFECT, "FocusOut", 0, true);
            Function.Call((Hash)0x19E00D7322C6F85B, true);

            Scripts.FadeInScreen(200, 2000);
            GTAV_Zombie.GameActive = true;
        }

        public static void SetWeather()
        {
            // Sets a thunderstorm, then calls three natives with fixed values.
            World.Weather = Weather.ThunderStorm;
            Function.Call((Hash)0xAC3A74E8384A9919, 1.0);
            Function.Call((Hash)0xEE09ECEDBABE47FC, 11.99);
            Function.Call((Hash)0xEB0F4468467B4528, 2.92);
        }
    }
}
