/*
 * Runs the pre-match menu, whose main menu starts a game, opens the online leaderboard or leads to
 * a submenu of settings checkboxes. The constructor first connects the stat service, then prepares
 * the leaderboard and builds the menus with the user's navigation keys. The toggle key opens or
 * hides these menus only while no game is active. Each tick either updates the leaderboard or
 * processes menus. Checkbox changes are written to the config, which is then reloaded. Showing the
 * leaderboard closes the menus until the leaderboard reports that it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Network;
using ScriptBase.Enums;
using ScriptBase.GameObjects;
using ScriptBase.Structs;
using ScriptBase.UIManagement;
using NativeUI;
using ScriptBase;
using static ScriptBase.Helpers;

namespace ScriptBase.Menus
{
    public class MainMenu : Script
    {
        #region Fields
        MenuPool _mainPool;
        UILeaderboard _leaderboard;
        /// <summary>
        /// Stays true while the leaderboard is on screen; OnTick passes it to the leaderboard's
        /// Update, which sets it back to false when the view closes.
        /// </summary>
        bool leaderboardActive = false;

        UIMenu _mainMenu;
        UIMenu _settingsMenu;
        #endregion

        #region Properties
        #endregion


        public MainMenu()
        {
            // Runs first so that NetworkStatManager.Initialized is settled before
            // ShowOnlineLeaderboard checks it.
            InitServiceConnect();

            Tick += OnTick;
            KeyDown += (object sender, KeyEventArgs args) => KeyIsDown(sender, args, ScriptBase.UserConfig);

            _leaderboard = new UILeaderboard();
            SetupOnlineLeaderboard();

            #region Main Menu
            _mainMenu = new UIMenu($"Zombies {System.Text.RegularExpressions.Regex.Replace(Assembly.GetExecutingAssembly().GetName().Version.ToString(), @"(\.0)+$", "")}", "", new System.Drawing.Point(20, 10));

            UIMenuItem _item = new UIMenuItem("Start Game");
            // Only Start Game acts through Activated. Leaderboard is handled by index in
            // OnItemSelect, and Game Settings opens through the binding below.
            _item.Activated += (x, y) => StartGame();

            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("Leaderboard");
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("Game Settings");
            _mainMenu.AddItem(_item);

            //Settings Sub Menu
            _settingsMenu = new UIMenu("Game Settings", "");

            // The order of the checkboxes below must match the index chain in OnCheckChange, which
            // maps MenuItems[0] through [7] onto config keys.
            _settingsMenu.OnCheckboxChange += OnCheckChange;

            _item = new UIMenuCheckboxItem("Combat HUD", ScriptBase.UserConfig.CombatHUD);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Game Music", ScriptBase.UserConfig.Music);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Ragdoll Physics", ScriptBase.UserConfig.Ragdoll);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Gamepad", ScriptBase.UserConfig.Gamepad);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Weather", ScriptBase.UserConfig.Weather);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Weapon Progression", ScriptBase.UserConfig.WeaponProgression);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("World Peds Fight", ScriptBase.UserConfig.WorldPedsFight);
            _settingsMenu.AddItem(_item);

            _item = new UIMenuCheckboxItem("Cash HUD", ScriptBase.UserConfig.CashHUD);
            _settingsMenu.AddItem(_item);

            _mainMenu.OnItemSelect += OnItemSelect;
            // Index 2 is the Game Settings item.
            _mainMenu.BindMenuToItem(_settingsMenu, _mainMenu.MenuItems[ 2 ]);
            #endregion

            _mainPool = new MenuPool();

            UIMenu[] _menus = new UIMenu[]
            {
                _mainMenu,
                _settingsMenu
            };

            //If too many menus, one foreach loop would do that -- dont want to use another, so this works
            _menus.ToList().ForEach(x => {

                x.SetKey(UIMenu.MenuControls.Select, ScriptBase.UserConfig.ActivateItem);
                x.SetKey(UIMenu.MenuControls.Back, ScriptBase.UserConfig.GoBack);
                x.SetKey(UIMenu.MenuControls.Up, ScriptBase.UserConfig.ScrollUp);
                x.SetKey(UIMenu.MenuControls.Down, ScriptBase.UserConfig.ScrollDown);

            });

            _mainPool.ToList().AddRange(_menus);
        }

        /// <summary>
        /// Gets the local user ID for setting up stat service and player submission backend
        /// </summary>
        void InitServiceConnect()
        {
            int localUserId = Scripts.GetUserID();
            NetworkStatManager.InitStatService(localUserId);
        }

        void OnTick(object sender, EventArgs e)
        {
            if (leaderboardActive)
            {
                // When Update reports that the leaderboard has closed, the main menu is shown
                // again.
                _leaderboard.Update(out leaderboardActive);

                if (!leaderboardActive)
                {
                    _mainMenu.Visible = true;
                }
            }

            _mainPool.ProcessMenus();
        }

        void OnItemSelect(UIMenu sender, UIMenuItem selectedItem, int index)
        {
            if (sender == _mainMenu)
            {
                // Index 1 is the Leaderboard item; other indexes are handled elsewhere or ignored.
                switch (index)
                {
                    case 1:
                        ShowOnlineLeaderboard();
                        break;
                    default:
                        break;
                }
            }
        }


        void KeyIsDown(object sender, KeyEventArgs e, Structs.UserConfigData configuration)
        {
            // These menus respond only when no game exists or ScriptBase.GameActive is false,
            // because the in-game shop uses the same ToggleMenu key while a game is active.
            if (ScriptBase.CurrentGame == null || !ScriptBase.GameActive)
            {
                #region Togglemenu
                if (e.KeyCode == configuration.ToggleMenu)
                {
                    List<UIMenu> MenuCollection = new List<UIMenu>()
                    {
                        _mainMenu,
                        _settingsMenu
                    };

                    // If either menu is showing, the key hides both; only when neither is visible
                    // does it open the main menu.
                    if (MenuCollection.Find(item => item.Visible) != null)
                    {
                        MenuCollection.ForEach(item =>
                        {
                            if (item.Visible)
                                item.Visible = false;
                        });
                    }

                    else
                    {
                        _mainMenu.Visible = !_mainMenu.Visible;
                    }
                }

                #endregion
            }

            if (e.KeyCode == Keys.G)
            {
                // This works in any game state: in dev mode, G spawns an airdrop holding firework
                // ammo four units ahead of the player, with a subtitle before and after Create.
                if (InitializeScript.devMode)
                {
                    UI.ShowSubtitle("start");
                    Airdrop drop = new Airdrop(new List<Loot>()
                {
                    new Loot(LootType.FireworkAmmo)
                });

                    drop.Create(Game.Player.Character.Position + (Game.Player.Character.ForwardVector * 4));
                    UI.ShowSubtitle("success");
                }
            }
        }

        /// <summary>
        /// Each checkbox is matched by its position and its config section and key are passed to
        /// ToggleConfigSetting; the Checked argument is never read.
        /// </summary>
        public void OnCheckChange(UIMenu sender, UIMenuCheckboxItem selectedItem, bool Checked)
        {
            if (sender == _settingsMenu)
            {
                if (selectedItem == sender.MenuItems[0])
                    ToggleConfigSetting("HUD", "CombatHUD");
                else if (selectedItem == sender.MenuItems[1])
                    ToggleConfigSetting("General", "EnableMusic");
                else if (selectedItem == sender.MenuItems[2])
                    ToggleConfigSetting("General", "EnableRagdoll");
                else if (selectedItem == sender.MenuItems[3])
                    ToggleConfigSetting("General", "UseGamepad");
                else if (selectedItem == sender.MenuItems[4])
                    ToggleConfigSetting("General", "Weather");
                else if (selectedItem == sender.MenuItems[5])
                    ToggleConfigSetting("General", "WeaponProgression");
                else if (selectedItem == sender.MenuItems[6])
                    ToggleConfigSetting("General", "WorldPedsFight");
                else if (selectedItem == sender.MenuItems[7])
                    ToggleConfigSetting("HUD", "CashHUD");

                // The reload runs after any settings-menu checkbox event, so UserConfig reflects
                // the stored file rather than the checkbox state.
                ScriptBase.UserConfig = ScriptBase.LoadUserConfig();
            }
        }

        public void OpenSubMenu(UIMenu currentMenu, UIMenu subMenu)
        {
            currentMenu.Visible = false;
            subMenu.Visible = true;

            Game.PlaySound("SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        }


        void SetupOnlineLeaderboard()
        {
            // This is reapplied after each ClearAllSlots in ShowOnlineLeaderboard so that the
            // display type, the four column headers and the title are set for the fresh slots.
            _leaderboard.SetDisplayType(UILeaderboard.DisplayType.Multiplayer);
            _leaderboard.SetColumns("Player", "Rounds Survived", "Kills", "Headshots");
            _leaderboard.SetTitle("Leaderboard");
        }


        void ShowOnlineLeaderboard()
        {
            // Without an initialized stat service, only an error notification is shown and the
            // menus stay open.
            if (!NetworkStatManager.Initialized)
            {
                UI.Notify($"~r~Error- ~w~{ "Stat service unavailable."}");
            }

            else
            {

                _leaderboard.ClearAllSlots();
                SetupOnlineLeaderboard();

                ZMStatsBackend.ZMUserInfo[] users = NetworkStatManager.GetUserStatList();

                for (int i = 0; users != null && i < users.Length; i++)
                {
                    // The first user is drawn as the local slot and every other user as an idle
                    // player; with three users, slot 0 is Local and slots 1 and 2 are Player_Idle.
                    UILeaderboard.SlotState state = (i < 1) ? UILeaderboard.SlotState.Local : UILeaderboard.SlotState.Player_Idle;

                    // The values follow the columns set in SetupOnlineLeaderboard: username, then
                    // best round, best kills and best headshots, with two empty strings passed
                    // between them.
                    _leaderboard.AddItem(
                        i,
                        state, users[i].Username, "", "", users[i].BestRound, users[i].BestKills, users[i].BestHeadshots);
                }

                leaderboardActive = true;

                // The menus close while the leaderboard is shown, and OnTick reopens the main menu
                // when it ends.
                _mainPool.CloseAllMenus();
            }
        }


        void StartGame()
        {
            // The game is initialized before the menus close; once the game is active, this
            // script's toggle key no longer opens them.
            InitializeScript.InitializeGame();
            _mainPool.CloseAllMenus();
        }

    }
}
