/*
 * Holds cumulative game counters, including star-rated runs and levels, mode score, rewind use,
 * collisions, finished games and earned currency, marked for serialization.
 */
using System;
using System.Text.Json.Serialization;
using UnityEngine;

namespace ParkingGame.Statistics
{
    [System.Serializable]
    public class GameStatTotals
    {
        public int runs3Stars;
        public int runs2Stars;
        public int runs1Star;
        public int levels3Stars;
        public int levels2Stars;
        public int levelsMin1Stars;
        public int levelsGolden;
        public int totalModeScore;
        public int starCount;
        public int rewindUseCount;
        public bool isWinRace;

        /// <summary>
        /// JsonInclude tags these three properties for System.Text.Json; the public fields above
        /// carry no such attribute.
        /// </summary>
        [JsonInclude]
        public int Collisions {
            get;
            set;
        }
        [JsonInclude]
        public int GamesFinished {
            get;
            set;
        }
        [JsonInclude]
        public int CurrencyEarned {
            get;
            set;
        }
    }
}
