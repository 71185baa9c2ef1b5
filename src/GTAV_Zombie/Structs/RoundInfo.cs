/*
 * Holds the settings for one round: active flag, kills to advance, enemy strength and spawn caps,
 * three reward probabilities, a loot probability and a special flag.
 */
namespace GTAV_Zombie.Structs
{
    public struct RoundInfo
    {
        public bool RoundActive;
        public int KillsToProgress;
        public int MaxEnemyStrength;
        public int MaxSpawnedEnemies;
        public int RewardProbability1;
        public int RewardProbability2;
        public int RewardProbability3;
        public int LootProbability;
        public bool SpecialRound;
    }
}
