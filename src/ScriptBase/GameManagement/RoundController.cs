/*
 * Holds the per-round difficulty table. GetRoundInfo maps a round number to a RoundInfo giving the
 * kills needed to progress, the enemy strength and spawn caps, and the reward thresholds that
 * LootFactory.CheckForReward compares against a single draw from 1 to 1000. Rounds 0 through 30
 * have their own entries, and any other number, negative or above 30, gets the default entry. The
 * values are fixed in code, so tuning difficulty means editing these entries.
 */
using GTA;
using ScriptBase.GameEntities;
using ScriptBase.Structs;

namespace ScriptBase.GameManagement
{
    public class RoundController
    {
        /// <summary>
        /// Every branch assigns roundInfo, which the out parameter requires before return. The
        /// thresholds are checked highest tier first: a draw below RewardProbability3 pays 5000,
        /// then below RewardProbability2 pays 3000, then below RewardProbability1 pays 2000. Each
        /// tier's odds are therefore its threshold minus the earlier ones, out of 1000.
        /// </summary>
        public static void GetRoundInfo(int round, out RoundInfo roundInfo)
        {
            switch (round)
            {
                // Round 0: a RewardProbability3 of 0 gives no 5000 drops. The 3000 drops take
                // draws 1 to 21 (21 in 1000), and the 2000 drops take 22 to 109 (88 in 1000), so
                // 109 of 1000 kills pay cash.
                case 0:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 10,
                        MaxEnemyStrength = 4,
                        MaxSpawnedEnemies = 10,
                        RewardProbability1 = 110,
                        RewardProbability2 = 22,
                        RewardProbability3 = 0,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 1: RewardProbability1 rises to 120, so 2000 drops take draws 22 to 119 (98
                // in 1000), while 3000 drops stay at 21 in 1000. The kill target rises from 10 to
                // 14.
                case 1:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 14,
                        MaxEnemyStrength = 6,
                        MaxSpawnedEnemies = 12,
                        RewardProbability1 = 120,
                        RewardProbability2 = 22,
                        RewardProbability3 = 0,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 2: with RewardProbability3 and RewardProbability2 both at 22, the 5000
                // tier takes draws 1 to 21. The 3000 tier is empty, because every draw under 22 is
                // already taken by the 5000 tier. The 2000 tier takes 22 to 193 (172 in 1000).
                case 2:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 16,
                        MaxEnemyStrength = 6,
                        MaxSpawnedEnemies = 10,
                        RewardProbability1 = 194,
                        RewardProbability2 = 22,
                        RewardProbability3 = 22,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 3 has three separate tiers: 5000 for draws 1 to 69, 3000 for 70 to 99 and
                // 2000 for 100 to 199, so 199 of 1000 kills pay cash.
                case 3:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 17,
                        MaxEnemyStrength = 7,
                        MaxSpawnedEnemies = 14,
                        RewardProbability1 = 200,
                        RewardProbability2 = 100,
                        RewardProbability3 = 70,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Rounds 4 to 6 share the thresholds 33, 33 and 200: 32 draws pay 5000, none pay
                // 3000 and 167 pay 2000. Across these rounds the kill target rises 20, 24, 29, and
                // both enemy caps rise with it.
                case 4:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 20,
                        MaxEnemyStrength = 8,
                        MaxSpawnedEnemies = 16,
                        RewardProbability1 = 200,
                        RewardProbability2 = 33,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 5:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 24,
                        MaxEnemyStrength = 10,
                        MaxSpawnedEnemies = 18,
                        RewardProbability1 = 200,
                        RewardProbability2 = 33,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 6:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 29,
                        MaxEnemyStrength = 12,
                        MaxSpawnedEnemies = 20,
                        RewardProbability1 = 200,
                        RewardProbability2 = 33,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 7: equal thresholds of 55 give 5000 drops 54 in 1000 and 2000 drops 145 in
                // 1000, again with no 3000 drops.
                case 7:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 36,
                        MaxEnemyStrength = 12,
                        MaxSpawnedEnemies = 22,
                        RewardProbability1 = 200,
                        RewardProbability2 = 55,
                        RewardProbability3 = 55,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Rounds 8 and 9 use 33, 55 and 210, which split as 32 draws for 5000, 22 for 3000
                // and 155 for 2000. Only the kill target and the two enemy caps differ between
                // them.
                case 8:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 42,
                        MaxEnemyStrength = 12,
                        MaxSpawnedEnemies = 22,
                        RewardProbability1 = 210,
                        RewardProbability2 = 55,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 9:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 53,
                        MaxEnemyStrength = 15,
                        MaxSpawnedEnemies = 24,
                        RewardProbability1 = 210,
                        RewardProbability2 = 55,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 10: raising RewardProbability3 to 44 moves draws 33 to 43 from the 3000
                // tier into the 5000 tier, leaving 43 and 11 in 1000.
                case 10:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 62,
                        MaxEnemyStrength = 15,
                        MaxSpawnedEnemies = 26,
                        RewardProbability1 = 210,
                        RewardProbability2 = 55,
                        RewardProbability3 = 44,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Rounds 11 and 14 share 33, 66 and 220, giving 32 in 1000 for 5000, 33 for 3000
                // and 154 for 2000. MaxEnemyStrength jumps from 15 to 22 at this round.
                case 11:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 72,
                        MaxEnemyStrength = 22,
                        MaxSpawnedEnemies = 27,
                        RewardProbability1 = 220,
                        RewardProbability2 = 66,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Rounds 12 and 13 use 44, 66 and 220, giving 43, 22 and 154 in 1000. They differ
                // only in the kill target (72 versus 82) and MaxSpawnedEnemies (30 versus 31).
                case 12:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 72,
                        MaxEnemyStrength = 22,
                        MaxSpawnedEnemies = 30,
                        RewardProbability1 = 220,
                        RewardProbability2 = 66,
                        RewardProbability3 = 44,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 13:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 82,
                        MaxEnemyStrength = 22,
                        MaxSpawnedEnemies = 31,
                        RewardProbability1 = 220,
                        RewardProbability2 = 66,
                        RewardProbability3 = 44,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 14:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 82,
                        MaxEnemyStrength = 23,
                        MaxSpawnedEnemies = 33,
                        RewardProbability1 = 220,
                        RewardProbability2 = 66,
                        RewardProbability3 = 33,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Round 15: the thresholds 55, 66 and 220 give 54, 11 and 154 in 1000.
                case 15:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 82,
                        MaxEnemyStrength = 25,
                        MaxSpawnedEnemies = 33,
                        RewardProbability1 = 220,
                        RewardProbability2 = 66,
                        RewardProbability3 = 55,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                // Rounds 16 to 19 keep 66, 77 and 220, which give 65 draws for 5000, 11 for 3000
                // and 143 for 2000. LootProbability doubles to 22 from round 17 on.
                case 16:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 85,
                        MaxEnemyStrength = 27,
                        MaxSpawnedEnemies = 34,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 66,
                        LootProbability = 11,
                        SpecialRound = false
                    };
                    break;
                case 17:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 93,
                        MaxEnemyStrength = 27,
                        MaxSpawnedEnemies = 36,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 66,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Rounds 18 and 19 change only the kill target (96, 98) and MaxEnemyStrength (32,
                // 34) from round 17's values.
                case 18:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 96,
                        MaxEnemyStrength = 32,
                        MaxSpawnedEnemies = 36,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 66,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                case 19:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 98,
                        MaxEnemyStrength = 34,
                        MaxSpawnedEnemies = 36,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 66,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Rounds 20 and 21 set both upper thresholds to 77, so the 3000 tier is empty
                // again: 76 in 1000 pay 5000 and 143 pay 2000.
                case 20:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 103,
                        MaxEnemyStrength = 38,
                        MaxSpawnedEnemies = 36,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 77,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Round 21 keeps round 20's rewards, sets MaxEnemyStrength to 32 (down from 38)
                // and raises MaxSpawnedEnemies to 42.
                case 21:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 109,
                        MaxEnemyStrength = 32,
                        MaxSpawnedEnemies = 42,
                        RewardProbability1 = 220,
                        RewardProbability2 = 77,
                        RewardProbability3 = 77,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Round 22: the thresholds 99, 99 and 230 give 98 in 1000 for 5000, none for 3000
                // and 131 for 2000.
                case 22:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 107,
                        MaxEnemyStrength = 36,
                        MaxSpawnedEnemies = 44,
                        RewardProbability1 = 230,
                        RewardProbability2 = 99,
                        RewardProbability3 = 99,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Rounds 23 and 24 lower RewardProbability3 to 88, which reopens a 3000 tier of 11
                // in 1000 beside 87 for 5000 and 131 for 2000.
                case 23:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 114,
                        MaxEnemyStrength = 38,
                        MaxSpawnedEnemies = 48,
                        RewardProbability1 = 230,
                        RewardProbability2 = 99,
                        RewardProbability3 = 88,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                case 24:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 120,
                        MaxEnemyStrength = 40,
                        MaxSpawnedEnemies = 48,
                        RewardProbability1 = 230,
                        RewardProbability2 = 99,
                        RewardProbability3 = 88,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Rounds 25 and 26 raise RewardProbability2 to 100, so the 3000 tier widens to 12
                // in 1000 and the 2000 tier narrows to 130.
                case 25:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 126,
                        MaxEnemyStrength = 44,
                        MaxSpawnedEnemies = 52,
                        RewardProbability1 = 230,
                        RewardProbability2 = 100,
                        RewardProbability3 = 88,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                case 26:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 131,
                        MaxEnemyStrength = 48,
                        MaxSpawnedEnemies = 52,
                        RewardProbability1 = 230,
                        RewardProbability2 = 100,
                        RewardProbability3 = 88,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Rounds 27 to 29 use 100, 122 and 250, giving 99, 22 and 128 in 1000, so 249 of
                // 1000 kills pay cash.
                case 27:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 138,
                        MaxEnemyStrength = 53,
                        MaxSpawnedEnemies = 61,
                        RewardProbability1 = 250,
                        RewardProbability2 = 122,
                        RewardProbability3 = 100,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                case 28:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 142,
                        MaxEnemyStrength = 56,
                        MaxSpawnedEnemies = 63,
                        RewardProbability1 = 250,
                        RewardProbability2 = 122,
                        RewardProbability3 = 100,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                case 29:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 147,
                        MaxEnemyStrength = 59,
                        MaxSpawnedEnemies = 66,
                        RewardProbability1 = 250,
                        RewardProbability2 = 122,
                        RewardProbability3 = 100,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
                // Round 30, the last numbered entry, has the widest odds: 121 in 1000 pay 5000, 33
                // pay 3000 and 145 pay 2000, 299 in all.
                case 30:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 150,
                        MaxEnemyStrength = 65,
                        MaxSpawnedEnemies = 70,
                        RewardProbability1 = 300,
                        RewardProbability2 = 155,
                        RewardProbability3 = 122,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;

                // Any round outside 0 to 30 lands here, including a negative one. It does not
                // repeat round 0: it needs 20 kills, sets MaxEnemyStrength to 5, and its
                // thresholds 0, 50 and 110 give 49 in 1000 for 3000 and 60 for 2000.
                default:
                    roundInfo = new RoundInfo()
                    {
                        KillsToProgress = 20,
                        MaxEnemyStrength = 5,
                        MaxSpawnedEnemies = 10,
                        RewardProbability1 = 110,
                        RewardProbability2 = 50,
                        RewardProbability3 = 0,
                        LootProbability = 22,
                        SpecialRound = false
                    };
                    break;
            }
        }
    }
}
