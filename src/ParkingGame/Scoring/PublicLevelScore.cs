/*
 * Holds a snapshot of a level result: the constructor copies the final score, highscore and first
 * flags, star data and scored time from another IScore, and the calculation methods leave those
 * values untouched.
 */
using UnityEngine;

namespace ParkingGame.Scoring
{
    public class PublicLevelScore : IScore
    {
        public int finalScore
        {
            get;
            set;
        }

        public bool isHighscore
        {
            get;
            set;
        }

        public bool isFirst
        {
            get;
            set;
        }

        public bool AllStars
        {
            get;
            set;
        }

        public int StarCount
        {
            get;
            set;
        }

        public float ScoredTime
        {
            get;
            set;
        }

        /// <summary>
        /// Every copied member is an int, bool or float, so later changes to the source score do
        /// not reach this copy.
        /// </summary>
        public PublicLevelScore(IScore score)
        {
            this.finalScore = score.finalScore;
            this.isHighscore = score.isHighscore;
            this.isFirst = score.isFirst;
            this.AllStars = score.AllStars;
            this.StarCount = score.StarCount;
            this.ScoredTime = score.ScoredTime;
        }

        public void CalculatePoints()
        {

        }

        public float CalculateStarsLimit()
        {
            return 0f;
        }

        public int CalculateStarsCount()
        {
            return 0;
        }

        public int CalculateTimeScore()
        {
            return 0;
        }
    }
}
