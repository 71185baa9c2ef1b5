/*
 * Holds static lists of spawned loot, missiles, airdrops, money drops and road barriers, shared by
 * any code that adds to them or reads them.
 */
using GTA.Math;
using System.Collections.Generic;

namespace GTAV_Zombie
{
    public static class GameObjects
    {
        public static List<Loot> SpawnedLoot = new List<Loot>();
        public static List<Missile> SpawnedMissiles = new List<Missile>();
        public static List<Airdrop> SpawnedAirdrops = new List<Airdrop>();
        public static List<MoneyDrop> SpawnedMoneyDrops = new List<MoneyDrop>();
        public static List<RoadBarrier> SpawnedRoadBarriers = new List<RoadBarrier>();
    }
}
