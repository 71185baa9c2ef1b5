/*
 * Rolls a random drop for a zombie. A number from 1 to 1000 is compared against the round's
 * thresholds, and it yields either a money drop of 5000, 3000 or 2000, or a random loot item at
 * the zombie's position, or nothing. The return value says whether anything spawned.
 */
namespace GTAV_Zombie {
    using System;
    using System.Linq;
    using GTA;
    using GTAV_Zombie.Enums;

    public static class LootFactory {

        public static bool CheckForReward(Zombie zombie) {
            var roundStats = CurrentGame.RoundInfo;
            var chance = Utils.GetRandomItem(Enumerable.Range(1, 1000));
            // The first threshold the roll is below wins, so ascending thresholds act as
            // cumulative cutoffs. Example: with RewardProbability3 = 10 and RewardProbability2 =
            // 30, a roll of 25 gives 3000.
            if (chance < roundStats.RewardProbability3) { // Reward 3
                MoneyDrop moneyDrop = new MoneyDrop(zombie.Ped.Position, 5000);
                moneyDrop.Create();
                return true;
            } else if (chance < roundStats.RewardProbability2) { // Reward 2
                MoneyDrop moneyDrop = new MoneyDrop(zombie.Ped.Position, 3000);
                moneyDrop.Create();
                return true;
            } else if (chance < roundStats.RewardProbability1) { // Reward 1
                MoneyDrop moneyDrop = new MoneyDrop(zombie.Ped.Position, 2000);
                moneyDrop.Create();
                return true;
            } else if (chance < roundStats.LootProbability) { // Loot Drop
                LootType type = Utils.GetRandomItem<LootType>(LootType.Armour);
                Loot loot = new Loot(type);
                loot.Create(zombie.Ped.Position, GTA.Math.Vector3.Zero);
                return true;
            }
            // Rolls at or above LootProbability give nothing.
            return false;
        }
    }
}
