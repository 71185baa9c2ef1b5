/*
 * A second script whose tick runs the world updates on CurrentGame: missiles, ambient peds and
 * jets, money drops, airdrops, loot and the game area. It is gated on the same GameActive flag as
 * the main tick.
 */
using GTA;
using ScriptBase.GameObjects;
using ScriptBase.Structs;
using System;
using ScriptBase.GameEntities;

namespace ScriptBase
{
    public class HelperScript : Script
    {
        public HelperScript()
        {
            base.Tick += OnTick;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (ScriptBase.GameActive)
            {
                ScriptBase.CurrentGame.UpdateMissle();
                ScriptBase.CurrentGame.UpdateAmbientPeds();
                ScriptBase.CurrentGame.UpdateAmbientJets();
                ScriptBase.CurrentGame.UpdateMoneyDrop();
                ScriptBase.CurrentGame.UpdateAirdrop();
                ScriptBase.CurrentGame.UpdateLoot();
                ScriptBase.CurrentGame.UpdateGameArea();
            }
        }
    }
}
