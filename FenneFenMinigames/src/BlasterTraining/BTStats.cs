/*
 * Plain mutable record of score, round score, critical streak, bonus-target count and difficulty.
 */
namespace FenneFen.Minigames.BlasterTraining
{
    public class BTStats
    {
        public int score;
        public int roundScore;
        public int criticalStreak;
        public int numOfBonusTargets;
        public int difficulty;
    }
}
