/*
 * Each script tick hands control to the current game's GameTick, but only while GameActive is set,
 * so nothing runs before a game starts.
 */
using GTA;
using System;
using System.Windows.Forms;
using ScriptBase.GameObjects;
using ScriptBase.GameEntities;
using ScriptBase.Structs;

namespace ScriptBase
{
    public partial class ScriptBase : Script
    {
        private void OnTick(object sender, EventArgs e)
        {
            if (GameActive)
            {
                CurrentGame.GameTick();
            }
        }
    }
}
