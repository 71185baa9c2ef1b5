/*
 * Builds the in-game shop menu that opens while a game is active. It offers weapon categories,
 * health, ammo, an airdrop, a missile and a vehicle upgrade, each bound to a PurchaseMenu, plus an
 * exit confirmation. Fixed menus sit in _mainPool. Choosing a weapon category rebuilds
 * _weaponSubMenu and puts one PurchaseMenu per weapon into _secondaryPool. OnTick processes both
 * pools every frame. KeyIsDown reads UserConfig for the toggle and stop keys, and refreshes the
 * ammo price label from the player's current weapon each time the menu opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTAV_Zombie.Structs;
using static GTAV_Zombie.GTAV_Zombie;
using Keys = System.Windows.Forms.Keys;

namespace GTAV_Zombie
{
    public class ProgressionMenu : Script
    {
        private NativeUI.MenuPool _mainPool;
        /// <summary>
        /// Holds the per-weapon purchase menus created by InitializeWeaponSubMenu, so they are
        /// processed alongside the fixed menus.
        /// </summary>
        private NativeUI.MenuPool _secondaryPool;

        private NativeUI.UIMenu _mainMenu;
        private NativeUI.UIMenu _exitMenu;
        private NativeUI.UIMenu _weaponMenu;
        /// <summary>
        /// Shared list of weapons for whichever category was chosen last. It is refilled on every
        /// category selection.
        /// </summary>
        private NativeUI.UIMenu _weaponSubMenu;

        public ProgressionMenu()
        {
            Tick += OnTick;
            KeyDown += (sender, args) => KeyIsDown(sender, args, UserConfig);

            _mainMenu = new NativeUI.UIMenu("Zombies", "", new System.Drawing.Point(20, 10));

            var weaponItem = new NativeUI.UIMenuItem("Weapons");
            _mainMenu.AddItem(weaponItem);

            // Main menu item order is fixed: 0 weapons, 1 health, 2 ammo, 3 airdrop, 4 missile, 5
            // vehicle. The bindings below and the ammo text update in KeyIsDown use these indices.
            var buyHealthItem = new NativeUI.UIMenuItem($"{"~r~"}Buy Health - $5000");
            buyHealthItem.SetRightBadge(NativeUI.UIMenuItem.BadgeStyle.Heart);
            _mainMenu.AddItem(buyHealthItem);

            var buyAmmoItem = new NativeUI.UIMenuItem("Buy Ammo");
            buyAmmoItem.SetRightBadge(NativeUI.UIMenuItem.BadgeStyle.Ammo);
            _mainMenu.AddItem(buyAmmoItem);

            var buyAirDropItem = new NativeUI.UIMenuItem($"{"~b~"}Buy Airdrop - $20000");
            buyAirDropItem.SetRightBadge(NativeUI.UIMenuItem.BadgeStyle.Alert);
            _mainMenu.AddItem(buyAirDropItem);

            var buyMissileItem = new NativeUI.UIMenuItem($"{"~o~"}Buy Missile - $10000");
            buyMissileItem.SetRightBadge(NativeUI.UIMenuItem.BadgeStyle.None);
            _mainMenu.AddItem(buyMissileItem);

            var upgradeVehicleItem = new NativeUI.UIMenuItem($"{"~g~"}Upgrade Vehicle - $22000");
            upgradeVehicleItem.SetRightBadge(NativeUI.UIMenuItem.BadgeStyle.None);
            _mainMenu.AddItem(upgradeVehicleItem);

            _mainMenu.RefreshIndex();

            _mainMenu.OnItemSelect += OnItemSelect;
            _mainMenu.OnIndexChange += OnItemChange;

            _exitMenu = new NativeUI.UIMenu("Exit Game", "Are you sure ?", new System.Drawing.Point(20, 10));
            var yesItem = new NativeUI.UIMenuItem("Yes");
            yesItem.Activated += (x, y) => StopGame();
            var noItem = new NativeUI.UIMenuItem("No");
            // Choosing No only hides the exit menu. Choosing Yes ends the game through StopGame.
            noItem.Activated += (x, y) => _exitMenu.Visible = false;
            _exitMenu.AddItem(yesItem);
            _exitMenu.AddItem(noItem);


            _weaponMenu = new NativeUI.UIMenu("Weapons", "", new System.Drawing.Point(20, 10));

            // Category rows must stay in this order: OnItemSelect maps indices 0 to 6 to Pistol,
            // Shotgun, SMG, Carbine, Rifle, MG and Special.
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~r~Pistols >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~g~Shotguns >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~b~SMGs >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~p~Carbines >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~o~Rifles >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~r~MGs >"));
            _weaponMenu.AddItem(new NativeUI.UIMenuItem("~b~Specials >"));
            _weaponMenu.RefreshIndex();

            _mainMenu.BindMenuToItem(_weaponMenu, _mainMenu.MenuItems[0]);

            var healthMenu = new PurchaseMenu<Loot>(new Loot(Enums.LootType.Health), "Health", 5000);
            _mainMenu.BindMenuToItem(healthMenu, _mainMenu.MenuItems[1]);

            var ammoMenu = new PurchaseMenu<Loot>(new Loot(Enums.LootType.Ammo), "Ammo", -1);
            _mainMenu.BindMenuToItem(ammoMenu, _mainMenu.MenuItems[2]);

            var airDropMenu = new PurchaseMenu<Airdrop>(null, "Airdrop", 20000);
            _mainMenu.BindMenuToItem(airDropMenu, _mainMenu.MenuItems[3]);

            var missileMenu = new PurchaseMenu<Missile>(null, "Missile", 10000);
            _mainMenu.BindMenuToItem(missileMenu, _mainMenu.MenuItems[4]);

            var vehicleArmourMenu = new PurchaseMenu<Vehicle>(null, "Vehicle Armour", 22000);
            _mainMenu.BindMenuToItem(vehicleArmourMenu, _mainMenu.MenuItems[5]);


            _weaponMenu.OnItemSelect += OnItemSelect;
            _weaponMenu.OnIndexChange += OnItemChange;

            _weaponSubMenu = new NativeUI.UIMenu("Weapons", "", new System.Drawing.Point(20, 10));

            _weaponSubMenu.OnItemSelect += OnItemSelect;
            _weaponSubMenu.OnIndexChange += OnItemChange;

            // Every category opens the same submenu. Its contents are filled by OnItemSelect
            // through InitializeWeaponSubMenu.
            _weaponMenu.MenuItems.ForEach(item =>
            {
                _weaponMenu.BindMenuToItem(_weaponSubMenu, item);
            });

            _mainPool = new NativeUI.MenuPool();
            _secondaryPool = new NativeUI.MenuPool();

            var menus = new[] { _mainMenu, _exitMenu, healthMenu, ammoMenu, airDropMenu, missileMenu, vehicleArmourMenu, _weaponMenu, _weaponSubMenu };
            menus.ToList().ForEach(x =>
            {
                x.SetKey(NativeUI.UIMenu.MenuControls.Select, UserConfig.ActivateItem);
                x.SetKey(NativeUI.UIMenu.MenuControls.Back, UserConfig.GoBack);
                x.SetKey(NativeUI.UIMenu.MenuControls.Up, UserConfig.ScrollUp);
                x.SetKey(NativeUI.UIMenu.MenuControls.Down, UserConfig.ScrollDown);
            });
            
            _mainPool.ToList().AddRange(menus);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Both pools are processed each frame, so the dynamic weapon purchase menus work
            // alongside the fixed ones.
            _mainPool.ProcessMenus();
            _secondaryPool.ProcessMenus();
        }

        private void KeyIsDown(object sender, KeyEventArgs e, UserConfigData keyConfiguration)
        {
            // The shop responds only while a game exists and is active. This is the reverse of
            // MainMenu's condition.
            if (CurrentGame != null && CurrentGame.GameActive)
            {
                // The toggle key is ignored while the exit confirmation is showing. Otherwise, if
                // any menu in either pool is visible, all are hidden; if none is visible, the main
                // menu opens.
                if (e.KeyCode == keyConfiguration.ToggleMenu && !_exitMenu.Visible)
                {
                    var sub = _mainPool.ToList().Concat(_secondaryPool.ToList()).ToList();
                    var found = sub.Find(item => item.Visible == true);
                    if (found != null)
                    {
                        sub.ForEach(item => { if (item.Visible) item.Visible = false; });
                    }
                    else
                    {
                        var player = CurrentGame.MainPlayer.Ped;
                        // Looks up the held weapon among the buyable weapons. A default struct
                        // means no match, which leaves the ammo cost at 0 and shows "N/A". For
                        // example, a listed weapon with an ammo cost of 250 shows "Buy Ammo -
                        // $250".
                        var currentWeaponData = Resources.BuyableWeapons.FirstOrDefault(x => x.Hash == player.Weapons.Current.Hash);
                        int ammo = 0;
                        if (!currentWeaponData.Equals(default(BuyableWeapon))) { ammo = currentWeaponData.AmmoCost; }
                        var ammoText = (ammo == 0) ? "N/A" : $"${ammo}";
                        _mainMenu.MenuItems[2].Text = $"{"~g~"}Buy Ammo - {ammoText}";
                        _mainMenu.Visible = !_mainMenu.Visible;
                    }
                }
                else if (e.KeyCode == keyConfiguration.StopGame && (!_mainPool.IsAnyMenuOpen() || _exitMenu.Visible))
                {
                    _exitMenu.Visible = !_exitMenu.Visible;
                }
            }
        }

        /// <summary>
        /// Clears the left badge on the newly highlighted item of any menu that has this handler
        /// attached.
        /// </summary>
        public void OnItemChange(NativeUI.UIMenu sender, int index)
        {
            sender.MenuItems[index].SetLeftBadge(NativeUI.UIMenuItem.BadgeStyle.None);
        }

        public void OnItemSelect(NativeUI.UIMenu sender, NativeUI.UIMenuItem selectedItem, int index)
        {
            // Only weapon category selections need handling here. The other menus open through
            // their bindings.
            if (sender == _weaponMenu)
            {
                switch (index)
                {
                    case 0:
                        InitializeWeaponSubMenu(Enums.WeaponType.Pistol);
                        break;
                    case 1:
                        InitializeWeaponSubMenu(Enums.WeaponType.Shotgun);
                        break;
                    case 2:
                        InitializeWeaponSubMenu(Enums.WeaponType.SMG);
                        break;
                    case 3:
                        InitializeWeaponSubMenu(Enums.WeaponType.Carbine);
                        break;
                    case 4:
                        InitializeWeaponSubMenu(Enums.WeaponType.Rifle);
                        break;
                    case 5:
                        InitializeWeaponSubMenu(Enums.WeaponType.MG);
                        break;
                    case 6:
                        InitializeWeaponSubMenu(Enums.WeaponType.Special);
                        break;
                }
            }
        }

        public void OpenSubMenu(NativeUI.UIMenu currentMenu, NativeUI.UIMenu subMenu)
        {
            currentMenu.Visible = false;
            subMenu.Visible = true;

            Game.PlaySound("SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        }

        /// <summary>
        /// Empties the shared submenu, then adds one row per buyable weapon whose hash maps to the
        /// given type. Each row is bound to a new PurchaseMenu priced at the weapon's cost and
        /// added to _secondaryPool so it gets processed.
        /// </summary>
        public void InitializeWeaponSubMenu(Enums.WeaponType weaponType)
        {
            _weaponSubMenu.MenuItems.Clear();
            _secondaryPool.ToList().Clear();

            // Filters with Helpers.GetWeaponType on each hash, so a weapon whose type does not
            // match any category never appears.
            var weapons = Resources.BuyableWeapons.Where(item => Helpers.GetWeaponType(item.Hash) == weaponType);
            foreach (var weapon in weapons)
            {
                var item = new NativeUI.UIMenuItem($"{weapon.FriendlyName} - ${weapon.Cost}");
                PurchaseMenu<WeaponHash> menu = new PurchaseMenu<WeaponHash>(weapon.Hash, weapon.FriendlyName, weapon.Cost);
                _weaponSubMenu.AddItem(item);
                _weaponSubMenu.BindMenuToItem(menu, item);
                _secondaryPool.Add(menu);
            }

            // Resets the highlighted index after the rows change.
            _weaponSubMenu.RefreshIndex();
        }

        /// <summary>
        /// Kills the current game first, then closes any open menus in both pools and notifies the
        /// player.
        /// </summary>
        private void StopGame()
        {
            CurrentGame.KillGame();
            if (_mainPool.IsAnyMenuOpen()) _mainPool.CloseAllMenus();
            if (_secondaryPool.IsAnyMenuOpen()) _secondaryPool.CloseAllMenus();
            UI.Notify("Game Killed");
        }
    }
}
