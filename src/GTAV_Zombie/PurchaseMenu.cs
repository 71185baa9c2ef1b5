/*
 * A yes/no confirmation menu for one shop item. Selecting Yes sends the item and cost to
 * CompletePurchase, which branches on the runtime type of T. Each purchase helper checks the main
 * player's balance, grants the item, deducts the cost and shows a subtitle, or shows a low-balance
 * message. Selecting No goes back.
 */
namespace GTAV_Zombie {
    using GTA;
    using GTA.Math;
    using GTA.Native;
    using GTAV_Zombie.Enums;
    using GTAV_Zombie.Structs;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using NativeUI;
    using WeaponComponent = Enums.WeaponComponent;

    public class PurchaseMenu<T> : UIMenu {

        /// <summary>
        /// item and cost are captured by the Yes handler and used only when it is activated.
        /// </summary>
        public PurchaseMenu(T item, string name, int cost) : base($"Purchase Item", name,new System.Drawing.Point(20,10)) {
            UIMenuItem yes = new UIMenuItem("Yes");
            yes.SetRightBadge(UIMenuItem.BadgeStyle.Tick);
            yes.Activated += (x, y) => CompletePurchase(item, cost);
            this.AddItem(yes);

            UIMenuItem no = new UIMenuItem("No");
            no.Activated += (x, y) => GoBack();
            this.AddItem(no);
            this.RefreshIndex();
        }

        public void CompletePurchase(T item, int cost) {
            // Casting through object is needed to turn the generic T into the concrete type. The
            // Airdrop, Missile and Vehicle branches use only the cost, not the item.
            if (typeof(T) == typeof(WeaponHash)) { PurchaseWeapon((WeaponHash)(object) item, cost); }
            else if (typeof(T) == typeof(WeaponComponent)) { PurchaseWeaponComponent((WeaponComponent)(object) item, cost); }
            else if (typeof(T) == typeof(Airdrop)) { PurchaseAirdrop(cost); }
            else if (typeof(T) == typeof(Missile)) { PurchaseMissile(cost); }
            else if (typeof(T) == typeof(Vehicle)) { PurchaseVehicleArmour(cost); }
            else if (typeof(T) == typeof(Loot)) {
                LootType type = ((Loot)(object)item).Type;
                // Only Health and Ammo loot are handled. Any other loot type buys nothing, but the
                // menu still closes.
                switch (type) {
                    case LootType.Health:
                        PurchaseHealth(cost);
                        break;

                    case LootType.Ammo:
                        // The ammo price comes from the weapon table, not from the menu's cost.
                        PurchaseAmmo();
                        break;
                }
            }
            // The menu hides after Yes, whether or not the purchase succeeded.
            this.Visible = false;
        }

        private void PurchaseWeapon(WeaponHash type, int cost) {
            if (CurrentGame.MainPlayer.Balance >= cost) {
                // Gives the weapon with 10 rounds before deducting the cost.
                CurrentGame.MainPlayer.GiveWeapon(type, 10, true);
                CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle($"~r~-{cost}");
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }


        private void PurchaseWeaponComponent(WeaponComponent type, int cost) {
            // The buyer is found by matching the local player's ped, not through MainPlayer.
            Player player = CurrentGame.Players.Find((Player item) => item.Ped == Game.Player.Character);
            if (player.Balance >= cost) {
                // The cost is deducted only if the component was actually fitted.
                bool success = player.GiveWeaponComponent(type);
                if (success) {
                    player.RemoveFromBalance(cost);
                    UI.ShowSubtitle($"~r~-{cost}");
                } else { UI.ShowSubtitle("Attachment not available"); }
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }

        private void PurchaseAmmo() {
            Ped player = CurrentGame.MainPlayer.Ped;
            BuyableWeapon weapon = Resources.BuyableWeapons.FirstOrDefault((BuyableWeapon x) => x.Hash == player.Weapons.Current.Hash);
            // FirstOrDefault returns the default struct when the held weapon is not buyable. That
            // case returns with no message and no charge.
            if (weapon.Equals(default(BuyableWeapon))) { return; }
            int cost = weapon.AmmoCost;
            if (CurrentGame.MainPlayer.Balance >= cost) {
                // Gives 15 rounds for the weapon's AmmoCost.
                CurrentGame.MainPlayer.GiveAmmo(15);
                CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle($"~r~-{cost}");
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }

        private void PurchaseHealth(int cost) {
            if (CurrentGame.MainPlayer.Balance >= cost) {
                // Gives 60 health.
                CurrentGame.MainPlayer.GiveHealth(60);
                CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle($"~r~-{cost}");
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }

        private void PurchaseAirdrop(int cost) {
            if (CurrentGame.MainPlayer.Balance >= cost) {
                CurrentGame.MainPlayer.GiveAirdrop();
                CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle($"~r~-{cost}");
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }

        private void PurchaseMissile(int cost) {
            if (CurrentGame.MainPlayer.Balance >= cost) {
                CurrentGame.MainPlayer.GiveMissile();
                CurrentGame.MainPlayer.RemoveFromBalance(cost);
                UI.ShowSubtitle($"~r~-{cost}");
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }

        private void PurchaseVehicleArmour(int cost) {
            if (CurrentGame.MainPlayer.Balance >= cost) {
                if (CurrentGame.MainPlayer.Ped.IsInVehicle()) {
                    // Charges only if the armour was applied. If not, no subtitle is shown.
                    if (CurrentGame.MainPlayer.GiveVehicleArmour()) {
                        CurrentGame.MainPlayer.RemoveFromBalance(cost);
                        UI.ShowSubtitle($"~r~-{cost}");
                    }
                } else {
                    UI.ShowSubtitle("~r~No Vehicle!");
                }
            } else {
                UI.ShowSubtitle("~r~Low Balance!");
            }
        }
    }
}
