/*
 * Decides what a killed zombie drops. A single draw from 1 to 1000 is checked against the current
 * round's thresholds, from the highest cash tier down to loot. Depending on the result it spawns a
 * 5000, 3000 or 2000 MoneyDrop or a random loot item at the zombie's position, and it reports
 * whether anything dropped.
 */
using GTA;
using GTA.Math;
using ScriptBase.GameEntities;
using ScriptBase.Structs;
using System.Linq;
using ScriptBase.Enums;

namespace ScriptBase.GameObjects
{
    public static class LootFactory
    {
        public static bool CheckForReward(Zombie zombie)
        {
            RoundInfo info = ScriptBase.CurrentGame.RoundInfo;
            int draw = Utils.GetRandomItem(Enumerable.Range(1, 1000));
            if (draw < info.RewardProbability3)
            {
                MoneyDrop moneyObject = new MoneyDrop(zombie.Ped.Position, 5000);
                moneyObject.Create();

                return true;
            }
            else if (draw < info.RewardProbability2)
            {
                MoneyDrop moneyObject = new MoneyDrop(zombie.Ped.Position, 3000);
                moneyObject.Create();

                return true;
            }
            else if (draw < info.RewardProbability1)
            {
                MoneyDrop moneyObject = new MoneyDrop(zombie.Ped.Position, 2000);
                moneyObject.Create();

                return true;
            }
            else if (draw < info.LootProbability)
            {
                LootType lootType = Utils.GetRandomItem<LootType>(LootType.Armour);
                Loot loot = new Loot(lootType);
                loot.Create(zombie.Ped.Position, Vector3.Zero);

                return true;
            }

            return false;
        }
    }
}
