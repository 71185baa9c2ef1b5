/*
 * Runs the in-match shop, with a main menu for weapons, health, ammo, airdrops, missiles and
 * vehicle armour, plus a yes/no exit prompt. The weapon categories share one submenu, which is
 * refilled from Resources.BuyableWeapons each time a category is chosen. Every priced item is
 * bound to a PurchaseMenu. Fixed menus go in the main pool and per-weapon purchase menus in the
 * secondary pool, and both pools are processed each tick. Keys act only while a game is active:
 * the toggle key refreshes the ammo price for the held weapon before opening the shop, and the
 * stop key toggles the exit prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using ScriptBase.Enums;
using ScriptBase.GameObjects;
using ScriptBase.Structs;
using NativeUI;
using ScriptBase;
using static ScriptBase.Helpers;

namespace ScriptBase.Menus
{
    public class ProgressionMenu : Script
    {
        #region Fields
        MenuPool _mainPool;
        /// <summary>
        /// Holds the per-weapon purchase menus created in InitializeWeaponSubMenu, which are not
        /// part of the fixed menu list below.
        /// </summary>
        MenuPool _secondaryPool;

        UIMenu _mainMenu;
        UIMenu _exitMenu;
        UIMenu _weaponMenu;
        UIMenu _weaponSubMenu;
        #endregion

        #region Properties
        #endregion


        public ProgressionMenu()
        {
            Tick += OnTick;
            KeyDown += (object sender, KeyEventArgs args) => KeyIsDown(sender, args, ScriptBase.UserConfig);

            #region Main Menu
            _mainMenu = new UIMenu("Zombies", "", new System.Drawing.Point(20, 10));

            UIMenuItem _item = new UIMenuItem("Weapons");
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("~r~Buy Health - $5000");
            _item.SetRightBadge(UIMenuItem.BadgeStyle.Heart);
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("Buy Ammo");
            _item.SetRightBadge(UIMenuItem.BadgeStyle.Ammo);
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("~b~Buy Airdrop - $20000");
            _item.SetRightBadge(UIMenuItem.BadgeStyle.Alert);
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("~o~Buy Missile - $10000");
            _item.SetRightBadge(UIMenuItem.BadgeStyle.None);
            _mainMenu.AddItem(_item);

            _item = new UIMenuItem("~g~Upgrade Vehicle - $22000");
            _item.SetRightBadge(UIMenuItem.BadgeStyle.None);
            _mainMenu.AddItem(_item);

            _mainMenu.RefreshIndex();

            _mainMenu.OnItemSelect += OnItemSelect;
            _mainMenu.OnIndexChange += OnItemChange;
            #endregion

            #region Exit Menu
            _exitMenu = new UIMenu("Exit Game", "Are you sure ?", new System.Drawing.Point(20, 10));

            _item = new UIMenuItem("Yes");
            // Yes ends the match through StopGame; No only hides the prompt.
            _item.Activated += (x, y) => StopGame();
            _exitMenu.AddItem(_item);

            _item = new UIMenuItem("No");
            _item.Activated += (x, y) => _exitMenu.Visible = false;
            _exitMenu.AddItem(_item);
            #endregion

            #region Weapon Menu
            _weaponMenu = new UIMenu("Weapons", "", new System.Drawing.Point(20, 10));

            _weaponMenu.AddItem(new UIMenuItem("~r~Pistols >"));
            _weaponMenu.AddItem(new UIMenuItem("~g~Shotguns >"));
            _weaponMenu.AddItem(new UIMenuItem("~b~SMGs >"));
            _weaponMenu.AddItem(new UIMenuItem("~p~Carbines >"));
            _weaponMenu.AddItem(new UIMenuItem("~o~Rifles >"));
            _weaponMenu.AddItem(new UIMenuItem("~r~MGs >"));
            _weaponMenu.AddItem(new UIMenuItem("~b~Specials >"));
            _weaponMenu.RefreshIndex();

            // These bindings rely on item positions, so indexes 0 to 5 must keep the order in
            // which the items were added above.
            _mainMenu.BindMenuToItem(_weaponMenu, _mainMenu.MenuItems[ 0 ]);
            PurchaseMenu<Loot> health = new PurchaseMenu<Loot>(new Loot(LootType.Health), "Health", 5000);
            _mainMenu.BindMenuToItem(health, _mainMenu.MenuItems[ 1 ]);

            // Ammo passes -1 as its price; the ammo cost for the held weapon appears only in the
            // item text set in KeyIsDown.
            PurchaseMenu<Loot> ammo = new PurchaseMenu<Loot>(new Loot(LootType.Ammo), "Ammo", -1);
            _mainMenu.BindMenuToItem(ammo, _mainMenu.MenuItems[ 2 ]);

            // The airdrop, missile and armour menus receive null as their item, with only a name
            // and a price.
            PurchaseMenu<Airdrop> airdrop = new PurchaseMenu<Airdrop>(null, "Airdrop", 20000);
            _mainMenu.BindMenuToItem(airdrop, _mainMenu.MenuItems[ 3 ]);

            PurchaseMenu<Missile> missile = new PurchaseMenu<Missile>(null, "Missile", 10000);
            _mainMenu.BindMenuToItem(missile, _mainMenu.MenuItems[ 4 ]);

            PurchaseMenu<Vehicle> armour = new PurchaseMenu<Vehicle>(null, "Vehicle Armour", 22000);
            _mainMenu.BindMenuToItem(armour, _mainMenu.MenuItems[ 5 ]);

            _weaponMenu.OnItemSelect += OnItemSelect;
            _weaponMenu.OnIndexChange += OnItemChange;

            _weaponSubMenu = new UIMenu("Weapons", "", new System.Drawing.Point(20, 10));
            _weaponSubMenu.OnItemSelect += OnItemSelect;
            _weaponSubMenu.OnIndexChange += OnItemChange;

            // All seven category items open the same submenu, and OnItemSelect fills it according
            // to the chosen index.
            _weaponMenu.MenuItems.ForEach(item => _weaponMenu.BindMenuToItem(_weaponSubMenu, item));
            #endregion

            _mainPool = new MenuPool();
            _secondaryPool = new MenuPool();

            UIMenu[] _menus =
            {
                _mainMenu,
                _exitMenu,

                health,
                ammo,
                airdrop,
                missile,
                armour,

                _weaponMenu,
                _weaponSubMenu
            };

            //If too many menus, one foreach loop would do that -- dont want to use another, so this works
            _menus.ToList().ForEach(SetMenuKeys);

            _mainPool.ToList().AddRange(_menus);
        }

        static void SetMenuKeys(UIMenu menu)
        {
            menu.SetKey(UIMenu.MenuControls.Select, ScriptBase.UserConfig.ActivateItem);
            menu.SetKey(UIMenu.MenuControls.Back, ScriptBase.UserConfig.GoBack);
            menu.SetKey(UIMenu.MenuControls.Up, ScriptBase.UserConfig.ScrollUp);
            menu.SetKey(UIMenu.MenuControls.Down, ScriptBase.UserConfig.ScrollDown);
        }

        void OnTick(object sender, EventArgs e)
        {
            _mainPool.ProcessMenus();
            _secondaryPool.ProcessMenus();
        }

        void KeyIsDown(object sender, KeyEventArgs e, UserConfigData keyConfiguration)
        {
            if (ScriptBase.CurrentGame != null && ScriptBase.CurrentGame.GameActive)
            {
                #region Togglemenu
                // The toggle key is ignored while the exit prompt is showing.
                if (e.KeyCode == keyConfiguration.ToggleMenu && !_exitMenu.Visible)
                {
                    List<UIMenu> MenuCollection = _mainPool.ToList().Concat(_secondaryPool.ToList()).ToList();

                    // If any shop menu or purchase prompt is visible, the key hides all of them;
                    // otherwise it opens the main menu.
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
                        Ped player = ScriptBase.CurrentGame.MainPlayer.Ped;
                        // The result is compared with the default BuyableWeapon, so a held weapon
                        // that is missing from the list leaves the ammo cost at 0.
                        BuyableWeapon weapon = Resources.BuyableWeapons.FirstOrDefault(x => x.Hash == player.Weapons.Current.Hash);

                        int ammoCost = 0;

                        if (!weapon.Equals(default(BuyableWeapon)))
                        {
                            ammoCost = weapon.AmmoCost;
                        }

                        // For example, an AmmoCost of 150 makes the item read "Buy Ammo - $150" in
                        // green, while a cost of 0 shows N/A.
                        string buyMessage = (ammoCost == 0) ? "N/A" : "$" + ammoCost.ToString();
                        _mainMenu.MenuItems[ 2 ].Text = $"~g~Buy Ammo - {buyMessage}";

                        // This branch runs only when no listed menu is visible, so the toggle here
                        // always opens the main menu.
                        _mainMenu.Visible = !_mainMenu.Visible;
                    }
                }

                else if (e.KeyCode == keyConfiguration.StopGame)
                {
                    // The exit prompt toggles only while it or no menu in the main pool is open.
                    if (!_mainPool.IsAnyMenuOpen() || _exitMenu.Visible)
                    {
                        _exitMenu.Visible = !_exitMenu.Visible;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Clears the left badge of the item that has just become highlighted.
        /// </summary>
        public void OnItemChange(UIMenu sender, int index)
        {
            sender.MenuItems[ index ].SetLeftBadge(UIMenuItem.BadgeStyle.None);
        }

        public void OnItemSelect(UIMenu sender, UIMenuItem selectedItem, int index)
        {
            if (sender == _weaponMenu)
            {
                // The cases follow the category order in the weapon menu, from 0 for pistols to 6
                // for specials; any other index does nothing.
                switch (index)
                {
                    case 0:
                        InitializeWeaponSubMenu(WeaponType.Pistol);
                        break;
                    case 1:
                        InitializeWeaponSubMenu(WeaponType.Shotgun);
                        break;
                    case 2:
                        InitializeWeaponSubMenu(WeaponType.SMG);
                        break;
                    case 3:
                        InitializeWeaponSubMenu(WeaponType.Carbine);
                        break;
                    case 4:
                        InitializeWeaponSubMenu(WeaponType.Rifle);
                        break;
                    case 5:
                        InitializeWeaponSubMenu(WeaponType.MG);
                        break;
                    case 6:
                        InitializeWeaponSubMenu(WeaponType.Special);
                        break;
                }
            }
        }

        public void OpenSubMenu(UIMenu currentMenu, UIMenu subMenu)
        {
            currentMenu.Visible = false;
            subMenu.Visible = true;

            Game.PlaySound("SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        }


        public void InitializeWeaponSubMenu(WeaponType weaponType)
        {
            // Items and purchase menus from the previous category are removed first, so the
            // submenu only ever lists one category.
            _weaponSubMenu.MenuItems.Clear();
            _secondaryPool.ToList().Clear();

            // Each weapon's category comes from GetWeaponType on its hash, and the order of
            // Resources.BuyableWeapons sets the order of the items.
            IEnumerable<BuyableWeapon> application = Resources.BuyableWeapons.Where(item => GetWeaponType(item.Hash) == weaponType);

            foreach (BuyableWeapon wep in application)
            {
                // For example, a weapon named Pistol costing 500 is shown as "Pistol - $500".
                UIMenuItem item = new UIMenuItem($"{wep.FriendlyName} - ${wep.Cost}");

                PurchaseMenu<GTA.Native.WeaponHash> subMenu = new PurchaseMenu<GTA.Native.WeaponHash>(wep.Hash, wep.FriendlyName, wep.Cost);
                SetMenuKeys(subMenu);
                
                _weaponSubMenu.AddItem(item);

                _weaponSubMenu.BindMenuToItem(subMenu, item);

                // Each purchase menu created in a rebuild is added to the secondary pool so that
                // OnTick processes it.
                _secondaryPool.Add(subMenu);
            }

            _weaponSubMenu.RefreshIndex();
        }

        void StopGame()
        {
            // The game is killed first; each pool is then closed only if one of its menus is open,
            // and a notification follows.
            ScriptBase.CurrentGame.KillGame();

            if (_mainPool.IsAnyMenuOpen())
                _mainPool.CloseAllMenus();

            if (_secondaryPool.IsAnyMenuOpen())
                _secondaryPool.CloseAllMenus();

            UI.Notify("Game Killed");
        }

    }
}
