/*
 * On every script tick during an active game, draws the cash balance and the current round on
 * screen, each only if its setting in the user config is on.
 */
using System;
using System.Drawing;
using GTA;

namespace GTAV_Zombie
{
    public class UIText_Script : Script
    {
        public UIText_Script()
        {
            Tick += OnTick;
        }

        private void DrawUIText()
        {
            // Shifts the text left in proportion to screen width: at 1920 wide, -0.0045 * 1920 =
            // -8.64, which truncates to -8, so x = 224.
            float xOffset = -0.0045f;
            xOffset *= Game.ScreenResolution.Width;

            var cashText = string.Format("Cash ~g~{0}", GTAV_Zombie.CurrentGame.MainPlayer.Balance);
            var round = GTAV_Zombie.CurrentGame.CurrentRound;

            if (GTAV_Zombie.UserConfig.CashHUD)
            {
                var money = new GTA.UIText(cashText, new Point((int)xOffset + 232, 661), 0.5f, Color.White, GTA.Font.Monospace, false);
                money.Draw();
            }
            if (GTAV_Zombie.UserConfig.RoundCounter)
            {
                var rounds = new GTA.UIText(string.Format("Round ~r~{0}", round), new Point((int)xOffset + 232, 681), 0.5f, Color.White, GTA.Font.Monospace, false);
                rounds.Draw();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {      
            // Drawing waits until a game exists and is active, because DrawUIText reads the game's
            // player and round.
            if(GTAV_Zombie.CurrentGame != null)
            {
                if(GTAV_Zombie.CurrentGame.GameActive)
                {
                    UIText.Update();
                    DrawUIText();
                }
            }           
        }
    }
}
