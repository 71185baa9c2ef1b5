/*
 * Holds the user's settings as nine on/off feature toggles, such as music, ragdoll and HUD
 * elements, and six key bindings typed as Windows Forms Keys. Unset bindings default to Keys.None,
 * which is 0.
 */
using System.Windows.Forms;

namespace GTAV_Zombie.Structs
{
    public struct UserConfigData
    {
        public bool Music;
        public bool Ragdoll;
        public bool Weather;
        public bool CashHUD;
        public bool Gamepad;
        public bool CombatHUD;
        public bool RoundCounter;
        public bool WorldPedsFight;
        public bool WeaponProgression;

        public Keys ToggleMenu;
        public Keys ActivateItem;
        public Keys GoBack;
        public Keys ScrollUp;
        public Keys ScrollDown;
        public Keys StopGame;
    }
}
