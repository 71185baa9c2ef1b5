/*
 * Static lists shared across the script; Loot.Create and MoneyDrop.Create add their own instance
 * so update loops can reach every spawned item.
 */
using System.Collections.Generic;

namespace ScriptBase.GameObjects
{
    public static class ObjectManager
    {
        public static List<Loot> SpawnedLoot = new List<Loot>();
        public static List<Missile> SpawnedMissiles = new List<Missile>();
        public static List<Airdrop> SpawnedAirdrops = new List<Airdrop>();
        public static List<MoneyDrop> SpawnedMoneyDrops = new List<MoneyDrop>();
    }
}
