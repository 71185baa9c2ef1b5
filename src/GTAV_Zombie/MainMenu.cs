/*
 * Builds the out-of-game NativeUI menu: a main menu whose items start a game, open an online
 * leaderboard, or open a settings page of checkboxes. The constructor connects the stat service
 * first, so the leaderboard subtitle can read the top user. It then gives every menu the key
 * bindings from UserConfig and puts them in one MenuPool, which OnTick processes each frame.
 * KeyIsDown opens or hides the menus only while no game is running. A checkbox change is written
 * through Helpers and followed by a reload of UserConfig, and Start Game hands control to
 * InitializeScript.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTAV_Zombie.Network;
using GTAV_Zombie.Structs;
using static GTAV_Zombie.GTAV_Zombie;
using Keys = System.Windows.Forms.Keys;

namespace GTAV_Zombie
{
    /// <summary>
    /// Script subclass that owns the pre-game menus, so the hosting runtime calls its Tick and
    /// KeyDown handlers.
    /// </summary>
    public class MainMenu : Script
    {
        /// <summary>
        /// Pool whose ProcessMenus call in OnTick draws the menus and handles input for them.
        /// </summary>
        private NativeUI.MenuPool _mainPool;
        private NativeUI.UIMenu _mainMenu;
        private NativeUI.UIMenu _settingsMenu;
        private NativeUI.UIMenu _leaderboardMenu;
        private bool notify = false;

        public MainMenu()
        {
            //init the ZMStats server connection
            InitServiceConnect();

            Tick += OnTick;
            // The lambda reads UserConfig each time a key is pressed, so a config reloaded in
            // OnCheckChange changes the toggle key at once. The SetKey bindings below use the
            // values present at construction.
            KeyDown += (sender, args) => KeyIsDown(sender, args, UserConfig);

            // When GetTopUser returns null, string.Format puts an empty string in the placeholder,
            // giving "Top Player: ".
            _leaderboardMenu = new NativeUI.UIMenu("Leaderboard", string.Format("Top Player: {0}", GetTopUser()));
            _leaderboardMenu.CounterEnabled = false;

            _mainMenu = new NativeUI.UIMenu($"Zombies {System.Text.RegularExpressions.Regex.Replace(Assembly.GetExecutingAssembly().GetName().Version.ToString(), @"(\.0)+$", "")}", "",new System.Drawing.Point(20, 10));
            var startItem = new NativeUI.UIMenuItem("Start Game");
            startItem.Activated += (x, y) => StartGame();
            var leaderboardItem = new NativeUI.UIMenuItem("Leaderboard");
            var settingsItem = new NativeUI.UIMenuItem("Game Settings");
            _mainMenu.AddItem(startItem);
            _mainMenu.AddItem(leaderboardItem);
            _mainMenu.AddItem(settingsItem);

            _settingsMenu = new NativeUI.UIMenu("Game Settings", "");
            _settingsMenu.OnCheckboxChange += OnCheckChange;

            // Each checkbox starts from the current UserConfig value. Its position in the settings
            // menu is what OnCheckChange uses to decide which setting to toggle.
            var combatHudItem = new NativeUI.UIMenuCheckboxItem("Combat HUD", UserConfig.CombatHUD);
            var musicItem = new NativeUI.UIMenuCheckboxItem("Game Music", UserConfig.Music);
            var ragdollItem = new NativeUI.UIMenuCheckboxItem("Ragdoll Physics", UserConfig.Ragdoll);
            var gamepadItem = new NativeUI.UIMenuCheckboxItem("Gamepad", UserConfig.Gamepad);
            var weatherItem = new NativeUI.UIMenuCheckboxItem("Weather", UserConfig.Weather);
            var weaponProgItem = new NativeUI.UIMenuCheckboxItem("Weapon Progression", UserConfig.WeaponProgression);
            var worldPedFightItem = new NativeUI.UIMenuCheckboxItem("World Peds Fight", UserConfig.WorldPedsFight);
            var scoreItem = new NativeUI.UIMenuCheckboxItem("Cash HUD", UserConfig.CashHUD);

            // Keep this add order in step with the index checks in OnCheckChange: moving a row
            // would toggle the wrong setting.
            _settingsMenu.AddItem(combatHudItem);
            _settingsMenu.AddItem(musicItem);
            _settingsMenu.AddItem(ragdollItem);
            _settingsMenu.AddItem(gamepadItem);
            _settingsMenu.AddItem(weatherItem);
            _settingsMenu.AddItem(weaponProgItem);
            _settingsMenu.AddItem(worldPedFightItem);
            _settingsMenu.AddItem(scoreItem);
            
            // OnItemSelect uses the item index, so the order of the three AddItem calls above
            // matters: index 1 is the leaderboard entry.
            _mainMenu.OnItemSelect += OnItemSelect;

            // Binding makes selecting the item open the submenu. OnItemSelect separately rebuilds
            // the leaderboard rows when index 1 is chosen.
            _mainMenu.BindMenuToItem(_leaderboardMenu, leaderboardItem);
            _mainMenu.BindMenuToItem(_settingsMenu, settingsItem);

            _mainPool = new NativeUI.MenuPool();

            var menus = new[] { _mainMenu, _settingsMenu, _leaderboardMenu };
            menus.ToList().ForEach(x =>
            {
                x.SetKey(NativeUI.UIMenu.MenuControls.Select, UserConfig.ActivateItem);
                x.SetKey(NativeUI.UIMenu.MenuControls.Back, UserConfig.GoBack);
                x.SetKey(NativeUI.UIMenu.MenuControls.Up, UserConfig.ScrollUp);
                x.SetKey(NativeUI.UIMenu.MenuControls.Down, UserConfig.ScrollDown);
            });

            _mainPool.ToList().AddRange(menus);
        }

        private void InitServiceConnect()
        {
            var id = Scripts.GetUserID();
            NetworkStatManager.InitStatService(id);
        }

        private void OnTick(object sender, EventArgs e)
        {
            _mainPool.ProcessMenus();
        }

        /// <summary>
        /// Only the main menu's leaderboard row (index 1) is handled here. Start Game runs through
        /// its own Activated handler, and settings opens through the menu binding.
        /// </summary>
        private void OnItemSelect(NativeUI.UIMenu sender, NativeUI.UIMenuItem selectedItem, int index)
        {
            if (sender == _mainMenu)
            {
                switch (index)
                {
                    case 1:
                        ShowOnlineLeaderboardMenu();
                        break;
                }
            }
        }

        private void KeyIsDown(object sender, KeyEventArgs e, UserConfigData configuration)
        {
            // Menu toggling is allowed only when there is no current game or the game is not
            // active, so the pre-game menu cannot open during play.
            if (CurrentGame == null || !GameActive)
            {
                if (e.KeyCode == configuration.ToggleMenu)
                {
                    var sub = new List<NativeUI.UIMenu>() { _mainMenu, _settingsMenu, _leaderboardMenu };
                    // If any of the three menus is showing, the key hides them all. Otherwise it
                    // opens the main menu.
                    var found = sub.Find(item => item.Visible == true);
                    if (found != null)
                    {
                        sub.ForEach(item => { if (item.Visible) item.Visible = false; });
                    }
                    else
                    {
                        _mainMenu.Visible = !_mainMenu.Visible;
                    }       
                }
            }

            // Developer shortcut that works whether or not a game is running: it drops an airdrop
            // holding one firework-ammo loot 4 units in front of the player.
            if (e.KeyCode == Keys.G && InitializeScript.devMode)
            {
                UI.ShowSubtitle("start");
                var airdrop = new Airdrop(new List<Loot>() { new Loot(Enums.LootType.FireworkAmmo) });
                airdrop.Create(Game.Player.Character.Position + Game.Player.Character.ForwardVector * 4f);
                UI.ShowSubtitle("success");
            }
        }

        public void OnCheckChange(NativeUI.UIMenu sender, NativeUI.UIMenuCheckboxItem selectedItem, bool Checked)
        {
            // Rows are matched by their index in the settings menu, in the order they were added
            // in the constructor. A checkbox outside indices 0 to 7 toggles nothing, but the
            // config is still reloaded.
            if (sender != _settingsMenu) return;
            if (selectedItem == sender.MenuItems[0]) Helpers.ToggleConfigSetting("HUD", "CombatHUD");
            else if (selectedItem == sender.MenuItems[1]) Helpers.ToggleConfigSetting("General", "EnableMusic");
            else if (selectedItem == sender.MenuItems[2]) Helpers.ToggleConfigSetting("General", "EnableRagdoll");
            else if (selectedItem == sender.MenuItems[3]) Helpers.ToggleConfigSetting("General", "UseGamepad");
            else if (selectedItem == sender.MenuItems[4]) Helpers.ToggleConfigSetting("General", "Weather");
            else if (selectedItem == sender.MenuItems[5]) Helpers.ToggleConfigSetting("General", "WeaponProgression");
            else if (selectedItem == sender.MenuItems[6]) Helpers.ToggleConfigSetting("General", "WorldPedsFight");
            else if (selectedItem == sender.MenuItems[7]) Helpers.ToggleConfigSetting("HUD", "Cash");

            // Reloads the config after the toggle, so the shared UserConfig reflects the value
            // just written.
            UserConfig = LoadUserConfig();
        }

        /// <summary>
        /// Hides the current menu, shows the submenu, and plays the frontend select sound.
        /// </summary>
        public void OpenSubMenu(NativeUI.UIMenu currentMenu, NativeUI.UIMenu subMenu)
        {
            currentMenu.Visible = false;
            subMenu.Visible = true;

            Game.PlaySound("SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        }

        /// <summary>
        /// Returns the username of the first entry in the stat list, or null when the list is null
        /// or empty.
        /// </summary>
        private string GetTopUser()
        {
            string topUser = null;
            var users = NetworkStatManager.GetUserStatList();
            if (users != null && users.Length != 0) topUser = users[0].Username;
            return topUser;
        }

        private void ShowOnlineLeaderboardMenu()
        {
            // When the stat service was not initialized, this shows a notification and leaves the
            // leaderboard rows as they were.
            if (!NetworkStatManager.StatServiceInitialized)
            {
                UI.Notify($"~r~Error- ~w~{"Stats server currently unavailable."}");
            }
            else
            {
                //clear the item already in the list
                _leaderboardMenu.MenuItems.Clear();

                //get a hold of the top stats for the boards
                var users = NetworkStatManager.GetUserStatList();

                //build the items from the retrieved data
                for (int i = 0; users != null && i < users.Length; i++)
                {
                    // Each stat row becomes one line showing username, best round, best kills and
                    // best headshots, with colour codes around the values.
                    string titleString = null;
                    var row = users[i];
                    if (i == 0) titleString = $"~b~{row.Username}~w~:  Best Round: ~y~{row.BestRound}~w~ Kills: ~y~{row.BestKills}~w~ Headshots: ~y~{row.BestHeadshots} ~w~";
                    else titleString = $"~b~{row.Username}~w~:  Best Round: ~y~{row.BestRound}~w~ Kills: ~y~{row.BestKills}~w~ Headshots: ~y~{row.BestHeadshots} ~w~";
                    var item = new NativeUI.UIMenuItem(titleString);
                    // Rows are disabled so they only display data and cannot be activated.
                    item.Enabled = false;
                    _leaderboardMenu.AddItem(item);
                }

                //set the new list index
                _leaderboardMenu.RefreshIndex();
            }
            
        }

        /// <summary>
        /// Starts the game through InitializeScript, then closes every menu in the pool so none
        /// stays on screen when play begins.
        /// </summary>
        private void StartGame()
        {
            InitializeScript.InitializeGame();
            _mainPool.CloseAllMenus();
        }
    }
}
