/*
 * Shows a Yes/No confirmation menu for buying one item of type T at a given cost. Yes calls
 * CompletePurchase, which picks a purchase routine by comparing T against known types, then hides
 * the menu whether or not anything was bought. No returns to the parent menu. Each routine checks
 * the balance against the price, grants the item, deducts the price and shows the amount in a red
 * subtitle; otherwise it shows a low-balance message.
 */
using GTA;
using GTA.Native;
using NativeUI;
using ScriptBase.Enums;
using ScriptBase.GameObjects;
using ScriptBase.Structs;
using System;
using System.Linq;
using static NativeUI.UIMenuItem;

namespace ScriptBase.Menus
{
    public class PurchaseMenu<T> : UIMenu
    {
        /// <summary>
        /// The Yes handler captures the item and cost, so each menu instance sells exactly one item
        /// at one price.
        /// </summary>
        public PurchaseMenu(T item, string name, int cost) : base("Purchase Item", name, new System.Drawing.Point(20, 10))
        {
            UIMenuItem menuItem = new UIMenuItem("Yes");
            menuItem.SetRightBadge(BadgeStyle.Tick);
            menuItem.Activated += delegate (UIMenu x, UIMenuItem y)
            {
                CompletePurchase(item, cost);
            };
            AddItem(menuItem);
            menuItem = new UIMenuItem("No");
            menuItem.Activated += delegate (UIMenu x, UIMenuItem y)
            {
                GoBack();
            };
            AddItem(menuItem);
            RefreshIndex();
        }
        public void CompletePurchase(T item, int cost)
        {
            // Casting through object turns the generic T into the concrete type once typeof has
            // matched. A T that matches none of these buys nothing but still closes the menu.
            if (typeof(T) == typeof(WeaponHash))
                PurchaseWeapon((WeaponHash)(object)item, cost);
            else if (typeof(T) == typeof(WeaponComponent))
                PurchaseWeaponComponent((WeaponComponent)(object)item, cost);
            else if (typeof(T) == typeof(Airdrop))
                PurchaseAirdrop(cost);
            else if (typeof(T) == typeof(Missile))
                PurchaseMissile(cost);
            else if (typeof(T) == typeof(Vehicle))
                PurchaseVehicleArmour(cost);
            else if (typeof(T) == typeof(Loot))
            {
                // Health uses the menu's cost, while ammo ignores it and is priced from the held
                // weapon's AmmoCost.
                LootType lootType = ((Loot)(object)item).Type;
                if (lootType == LootType.Health)
                    PurchaseHealth(cost);
                else if (lootType == LootType.Ammo)
                    PurchaseAmmo();
            }
            Visible = false;
        }
        void PurchaseWeapon(WeaponHash type, int cost)
        {
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= cost)
            {
                ScriptBase.CurrentGame.MainPlayer.GiveWeapon(type, 10, true);
                ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(cost);
                // With cost 250 this shows "~r~-250", the deduction in red.
                UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseWeaponComponent(WeaponComponent type, int cost)
        {
            // Unlike the other routines, this finds the player whose ped is the local player
            // character instead of using MainPlayer.
            GameEntities.Player player = ScriptBase.CurrentGame.Players.Find((GameEntities.Player item) => item.Ped == Game.Player.Character);
            if (player.Balance >= cost)
            {
                // The balance is charged only if the component was actually given; otherwise a
                // not-available message is shown.
                if (player.GiveWeaponComponent(type))
                {
                    player.RemoveFromBalance(cost);
                    UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
                }
                else
                    UI.ShowSubtitle("Attachment not available");
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseAmmo()
        {
            Ped player = ScriptBase.CurrentGame.MainPlayer.Ped;
            // Matches the held weapon against the buyable list. FirstOrDefault returns the default
            // BuyableWeapon when nothing matches, so an unlisted weapon returns with no charge and
            // no message.
            BuyableWeapon weapon = Resources.BuyableWeapons.FirstOrDefault((BuyableWeapon x) => x.Hash == player.Weapons.Current.Hash);
            if (weapon.Equals(default(BuyableWeapon))) return;
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= weapon.AmmoCost)
            {
                // Grants 15 rounds for the weapon's AmmoCost. With AmmoCost 50 and balance 40, the
                // low-balance message shows instead.
                ScriptBase.CurrentGame.MainPlayer.GiveAmmo(15);
                ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(weapon.AmmoCost);
                UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", weapon.AmmoCost));
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseHealth(int cost)
        {
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= cost)
            {
                // Adds 60 health for the menu's cost.
                ScriptBase.CurrentGame.MainPlayer.GiveHealth(60);
                ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseAirdrop(int cost)
        {
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= cost)
            {
                ScriptBase.CurrentGame.MainPlayer.GiveAirdrop();
                ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseMissile(int cost)
        {
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= cost)
            {
                ScriptBase.CurrentGame.MainPlayer.GiveMissile();
                ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
        void PurchaseVehicleArmour(int cost)
        {
            if (ScriptBase.CurrentGame.MainPlayer.Balance >= cost)
            {
                if (ScriptBase.CurrentGame.MainPlayer.Ped.IsInVehicle())
                {
                    // The player must be in a vehicle to get here. If GiveVehicleArmour returns
                    // false, there is no charge and no message.
                    if (ScriptBase.CurrentGame.MainPlayer.GiveVehicleArmour())
                    {
                        ScriptBase.CurrentGame.MainPlayer.RemoveFromBalance(cost);
                        UI.ShowSubtitle(string.Format("{0}-{1}", "~r~", cost));
                    }
                }
                else
                {
                    UI.ShowSubtitle("~r~No Vehicle!");
                }
            }
            else
            {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
    }
}
