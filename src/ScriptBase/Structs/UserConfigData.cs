/*
 * Holds user settings: six keyboard bindings typed as Windows Forms Keys and nine boolean option
 * toggles.
 */
using System;
using System.Windows.Forms;

namespace ScriptBase.Structs
{
    /// <summary>
    /// Marked Serializable for formatters that require the attribute; an unset instance holds
    /// Keys.None and false in every field.
    /// </summary>
    [Serializable]
    public struct UserConfigData
    {
        //Keyboard Configs
        public Keys ToggleMenu;
        public Keys ActivateItem;
        public Keys GoBack;
        public Keys ScrollUp;
        public Keys ScrollDown;
        public Keys StopGame;

        //HUD Option Configs
        public bool Music;
        public bool Ragdoll;
        public bool Weather;
        public bool CashHUD;
        public bool Gamepad;
        public bool CombatHUD;
        public bool RoundCounter;
        public bool WorldPedsFight;
        public bool WeaponProgression;
    }
}
