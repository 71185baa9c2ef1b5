/*
 * Returns a fixed set of settings for each game round, covering kills needed to progress, enemy
 * strength and spawn limits, three reward probabilities, a loot probability and a special-round
 * flag. Rounds 0 through 30 each have their own hand-written row, and every other value, including
 * negative rounds and any round past 30, falls to one shared default row. The class holds no state
 * and needs no instance; callers pass a round number and read the result through the out
 * parameter, so calls can be made in any order and repeated freely.
 */
using GTAV_Zombie.Structs;

namespace GTAV_Zombie {
    /// <summary>
    /// A controller class for game rounds
    /// </summary>
    public class RoundController {

        /// <summary>
        /// Gets the <c>RoundInfo</c> for <c>round</c>
        /// </summary>
        /// <param name="round"></param>
        /// <param name="roundInfo"></param>
        public static void GetRoundInfo(int round, out RoundInfo roundInfo) {
            // Every branch assigns roundInfo before its break, because an out parameter must be
            // set on every path; a new case that forgot the assignment would not compile. A lookup
            // is a direct match on the round number, so for example round 5 yields 24 kills to
            // progress, a maximum enemy strength of 10 and at most 18 spawned enemies.
            switch (round) {
                // RewardProbability3 is 0 in rounds 0 and 1 and in the default row, and becomes
                // non-zero from round 2 (22) onward.
                case 0:     roundInfo = new RoundInfo { KillsToProgress = 10,  MaxEnemyStrength = 4,  MaxSpawnedEnemies = 10, RewardProbability1 = 110, RewardProbability2 = 22,  RewardProbability3 = 0,   LootProbability = 11,  SpecialRound = false }; break;
                case 1:     roundInfo = new RoundInfo { KillsToProgress = 14,  MaxEnemyStrength = 6,  MaxSpawnedEnemies = 12, RewardProbability1 = 120, RewardProbability2 = 22,  RewardProbability3 = 0,   LootProbability = 11,  SpecialRound = false }; break;
                case 2:     roundInfo = new RoundInfo { KillsToProgress = 16,  MaxEnemyStrength = 6,  MaxSpawnedEnemies = 10, RewardProbability1 = 194, RewardProbability2 = 22,  RewardProbability3 = 22,  LootProbability = 11,  SpecialRound = false }; break;
                // Round 3 stands out from its neighbours, with RewardProbability2 at 100 and
                // RewardProbability3 at 70, while round 4 returns to 33 for both.
                case 3:     roundInfo = new RoundInfo { KillsToProgress = 17,  MaxEnemyStrength = 7,  MaxSpawnedEnemies = 14, RewardProbability1 = 200, RewardProbability2 = 100, RewardProbability3 = 70,  LootProbability = 11,  SpecialRound = false }; break;
                case 4:     roundInfo = new RoundInfo { KillsToProgress = 20,  MaxEnemyStrength = 8,  MaxSpawnedEnemies = 16, RewardProbability1 = 200, RewardProbability2 = 33,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 5:     roundInfo = new RoundInfo { KillsToProgress = 24,  MaxEnemyStrength = 10, MaxSpawnedEnemies = 18, RewardProbability1 = 200, RewardProbability2 = 33,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 6:     roundInfo = new RoundInfo { KillsToProgress = 29,  MaxEnemyStrength = 12, MaxSpawnedEnemies = 20, RewardProbability1 = 200, RewardProbability2 = 33,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 7:     roundInfo = new RoundInfo { KillsToProgress = 36,  MaxEnemyStrength = 12, MaxSpawnedEnemies = 22, RewardProbability1 = 200, RewardProbability2 = 55,  RewardProbability3 = 55,  LootProbability = 11,  SpecialRound = false }; break;
                case 8:     roundInfo = new RoundInfo { KillsToProgress = 42,  MaxEnemyStrength = 12, MaxSpawnedEnemies = 22, RewardProbability1 = 210, RewardProbability2 = 55,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 9:     roundInfo = new RoundInfo { KillsToProgress = 53,  MaxEnemyStrength = 15, MaxSpawnedEnemies = 24, RewardProbability1 = 210, RewardProbability2 = 55,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 10:    roundInfo = new RoundInfo { KillsToProgress = 62,  MaxEnemyStrength = 15, MaxSpawnedEnemies = 26, RewardProbability1 = 210, RewardProbability2 = 55,  RewardProbability3 = 44,  LootProbability = 11,  SpecialRound = false }; break;
                // Rows are not strictly increasing: rounds 11 and 12 share 72 kills to progress,
                // and rounds 13 to 15 all share 82, so code that compares rounds by these values
                // must allow ties.
                case 11:    roundInfo = new RoundInfo { KillsToProgress = 72,  MaxEnemyStrength = 22, MaxSpawnedEnemies = 27, RewardProbability1 = 220, RewardProbability2 = 66,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 12:    roundInfo = new RoundInfo { KillsToProgress = 72,  MaxEnemyStrength = 22, MaxSpawnedEnemies = 30, RewardProbability1 = 220, RewardProbability2 = 66,  RewardProbability3 = 44,  LootProbability = 11,  SpecialRound = false }; break;
                case 13:    roundInfo = new RoundInfo { KillsToProgress = 82,  MaxEnemyStrength = 22, MaxSpawnedEnemies = 31, RewardProbability1 = 220, RewardProbability2 = 66,  RewardProbability3 = 44,  LootProbability = 11,  SpecialRound = false }; break;
                case 14:    roundInfo = new RoundInfo { KillsToProgress = 82,  MaxEnemyStrength = 23, MaxSpawnedEnemies = 33, RewardProbability1 = 220, RewardProbability2 = 66,  RewardProbability3 = 33,  LootProbability = 11,  SpecialRound = false }; break;
                case 15:    roundInfo = new RoundInfo { KillsToProgress = 82,  MaxEnemyStrength = 25, MaxSpawnedEnemies = 33, RewardProbability1 = 220, RewardProbability2 = 66,  RewardProbability3 = 55,  LootProbability = 11,  SpecialRound = false }; break;
                case 16:    roundInfo = new RoundInfo { KillsToProgress = 85,  MaxEnemyStrength = 27, MaxSpawnedEnemies = 34, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 66,  LootProbability = 11,  SpecialRound = false }; break;
                // LootProbability is 11 for rounds 0 to 16 and doubles to 22 from round 17,
                // staying at 22 through round 30 and in the default row.
                case 17:    roundInfo = new RoundInfo { KillsToProgress = 93,  MaxEnemyStrength = 27, MaxSpawnedEnemies = 36, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 66,  LootProbability = 22,  SpecialRound = false }; break;
                case 18:    roundInfo = new RoundInfo { KillsToProgress = 96,  MaxEnemyStrength = 32, MaxSpawnedEnemies = 36, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 66,  LootProbability = 22,  SpecialRound = false }; break;
                case 19:    roundInfo = new RoundInfo { KillsToProgress = 98,  MaxEnemyStrength = 34, MaxSpawnedEnemies = 36, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 66,  LootProbability = 22,  SpecialRound = false }; break;
                // Round 20 has the highest MaxEnemyStrength among rounds 18 to 21, at 38 against
                // 32 for round 21, so a later round can field weaker enemies than an earlier one.
                case 20:    roundInfo = new RoundInfo { KillsToProgress = 103, MaxEnemyStrength = 38, MaxSpawnedEnemies = 36, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 77,  LootProbability = 22,  SpecialRound = false }; break;
                // Round 21 needs 109 kills while round 22 needs 107, another spot where the
                // progression steps backward; the spawn limit still rises here, from 36 to 42.
                case 21:    roundInfo = new RoundInfo { KillsToProgress = 109, MaxEnemyStrength = 32, MaxSpawnedEnemies = 42, RewardProbability1 = 220, RewardProbability2 = 77,  RewardProbability3 = 77,  LootProbability = 22,  SpecialRound = false }; break;
                case 22:    roundInfo = new RoundInfo { KillsToProgress = 107, MaxEnemyStrength = 36, MaxSpawnedEnemies = 44, RewardProbability1 = 230, RewardProbability2 = 99,  RewardProbability3 = 99,  LootProbability = 22,  SpecialRound = false }; break;
                case 23:    roundInfo = new RoundInfo { KillsToProgress = 114, MaxEnemyStrength = 38, MaxSpawnedEnemies = 48, RewardProbability1 = 230, RewardProbability2 = 99,  RewardProbability3 = 88,  LootProbability = 22,  SpecialRound = false }; break;
                case 24:    roundInfo = new RoundInfo { KillsToProgress = 120, MaxEnemyStrength = 40, MaxSpawnedEnemies = 48, RewardProbability1 = 230, RewardProbability2 = 99,  RewardProbability3 = 88,  LootProbability = 22,  SpecialRound = false }; break;
                case 25:    roundInfo = new RoundInfo { KillsToProgress = 126, MaxEnemyStrength = 44, MaxSpawnedEnemies = 52, RewardProbability1 = 230, RewardProbability2 = 100, RewardProbability3 = 88,  LootProbability = 22,  SpecialRound = false }; break;
                case 26:    roundInfo = new RoundInfo { KillsToProgress = 131, MaxEnemyStrength = 48, MaxSpawnedEnemies = 52, RewardProbability1 = 230, RewardProbability2 = 100, RewardProbability3 = 88,  LootProbability = 22,  SpecialRound = false }; break;
                // Round 27 raises RewardProbability1 from 230 to 250 along with a jump in the
                // spawn limit from 52 to 61.
                case 27:    roundInfo = new RoundInfo { KillsToProgress = 138, MaxEnemyStrength = 53, MaxSpawnedEnemies = 61, RewardProbability1 = 250, RewardProbability2 = 122, RewardProbability3 = 100, LootProbability = 22,  SpecialRound = false }; break;
                case 28:    roundInfo = new RoundInfo { KillsToProgress = 142, MaxEnemyStrength = 56, MaxSpawnedEnemies = 63, RewardProbability1 = 250, RewardProbability2 = 122, RewardProbability3 = 100, LootProbability = 22,  SpecialRound = false }; break;
                case 29:    roundInfo = new RoundInfo { KillsToProgress = 147, MaxEnemyStrength = 59, MaxSpawnedEnemies = 66, RewardProbability1 = 250, RewardProbability2 = 122, RewardProbability3 = 100, LootProbability = 22,  SpecialRound = false }; break;
                // Round 30 is the last explicit row and holds the largest values in the table: 150
                // kills, strength 65, 70 spawned enemies and RewardProbability1 of 300.
                case 30:    roundInfo = new RoundInfo { KillsToProgress = 150, MaxEnemyStrength = 65, MaxSpawnedEnemies = 70, RewardProbability1 = 300, RewardProbability2 = 155, RewardProbability3 = 122, LootProbability = 22,  SpecialRound = false }; break;

                // Any round not matched above lands here, so round 31 drops from the round 30
                // settings to 20 kills, strength 5 and 10 spawned enemies, close to the scale of
                // round 0; the same row serves negative input.
                default: 
                            // SpecialRound is false in this row and in every explicit row, so no
                            // round number passed to this method produces a special round.
                            roundInfo = new RoundInfo { KillsToProgress = 20,  MaxEnemyStrength = 5,  MaxSpawnedEnemies = 10, RewardProbability1 = 110, RewardProbability2 = 50,  RewardProbability3 = 0,   LootProbability = 22,  SpecialRound = false };
                    break;
            }
        }
    }
}
