/*
 * Draws the in-game HUD on each tick while a game is active, showing the player's cash and the
 * current round. Each line appears only when its user setting is on. Both lines share one x
 * position derived from screen width, and the round line sits 20 pixels below the cash line.
 */
using System;
using GTA;
using NativeUI;
using ScriptBase;
using ScriptBase.UIManagement;
using System.Drawing;

namespace ScriptBase.UIManagement
{
    public class UIScript : Script
    {
        public UIScript()
        {
            Tick += OnTick;
        }

        private void DrawUIText()
        {
            // Right Text
            // GTA 5 default resolution is 720p, we must find how big our res is
            // and use that to calculate where the text should be.
            float xOffset = -0.0045f;

            // For example, a width of 1280 gives -5.76, which the int cast below truncates to -5,
            // so the text x is 227; at 1920 the x is 224.
            xOffset *= Game.ScreenResolution.Width;

            string cashText = string.Format("Cash ~g~{0}", ScriptBase.CurrentGame.MainPlayer.Balance);
            int round = ScriptBase.CurrentGame.CurrentRound;

            if (ScriptBase.UserConfig.CashHUD)
            {
                UIText money = new UIText(cashText, new Point((int)xOffset + 232, 661), 0.5F, Color.White, GTA.Font.Monospace, false);
                money.Draw();
            }

            if (ScriptBase.UserConfig.RoundCounter)
            {
                UIText rounds = new UIText($"Round ~r~{round}", new Point((int)xOffset + 232, 681), 0.5F, Color.White, GTA.Font.Monospace, false);
                rounds.Draw();
            }

        }

        private void OnTick(object sender, EventArgs e)
        {
            // CurrentGame is null until a game is created, so this check has to run before
            // GameActive is read.
            if (ScriptBase.CurrentGame != null)
            {
                if (ScriptBase.CurrentGame.GameActive)
                {
                    UIText.Update();
                    DrawUIText();
                }
            }
        }
    }
}
