/*
 * Builds a fixed list of achievements, each with an optional threshold and a check over the
 * statistics, and restores from PlayerPrefs which ones are already completed. After Init, each run
 * that StatisticsManager registers starts a pass that tests every still-open achievement against
 * the current statistics and stores the newly completed ones. A rewind count is taken each time
 * GameManager loads a level, so the finish can tell whether the run itself used a rewind. Ghost
 * checks read the live level settings, ghost and game timers, so they need that run's state to
 * still be in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Statistics;
using Settings;
using UnityEngine;
using ValvitixGhost;

namespace ParkingGame.Achievements
{
    /// <summary>
    /// Holds the game's achievements and, once Init is called, checks them each time
    /// StatisticsManager registers a finished run. Completed ones are kept in PlayerPrefs under
    /// their ids (1 = completed).
    /// </summary>
    public class AchievementManager
    {
        /// <summary>
        /// Converts miles to metres for the distance and speed thresholds below.
        /// </summary>
        const float metresPerMile = 1609.344f;

        private static AchievementManager instance;

        /// <summary>
        /// Created on first access; achievement states load from PlayerPrefs then, not at Init.
        /// </summary>
        public static AchievementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AchievementManager();
                }
                return instance;
            }
        }

        public event Action<AchievementName> AchievementCompleted;

        private readonly List<Achievement> achievements;

        // Rewinds counted when the level was loaded: more at the finish means the run used one.
        private int rewindsBeforeRun;

        private AchievementManager()
        {
            // Thresholds: 100 miles is 100 × 1609.344 = 160934.4 metres of forward plus reverse
            // driving, summed over all vehicles. The drift speed 50 × 1609.344 / 3600 = 22.352 is
            // 50 miles per hour in metres per second. Ghost thresholds are seconds ahead of the
            // ghost, so the three ghost achievements with 0 pass even on a tie. Count parameters
            // are read back as int and the rest as float, matching how each is given here.
            achievements = new List<Achievement>
            {
                new Achievement(AchievementName.AchievementEarn50000Cash, 50000, (a, s) => s.GameStatTotal.CurrencyEarned >= (int)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementDriveAllVehicles, null, DroveAllVehicles),
                new Achievement(AchievementName.AchievementFinishAllLevels, null, (a, s) => s.GameStatTotal.levelsMin1Stars == LevelCount()),
                new Achievement(AchievementName.AchievementUseRevindAndGetGoldMedal, null, (a, s) => s.GameStatTotal.isWinRace && s.GameStatTotal.rewindUseCount > rewindsBeforeRun && s.LevelHistory.Last().StarCount == 3),
                new Achievement(AchievementName.AchievementCollect20GoldMedals, 20, (a, s) => s.GameStatTotal.runs3Stars >= (int)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementCollect20SilverMedals, 20, (a, s) => s.GameStatTotal.runs2Stars >= (int)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementCollect20BronzeMedals, 20, (a, s) => s.GameStatTotal.runs1Star >= (int)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementWinEveryRaceAndCollectAllGoldMedals, null, (a, s) => s.GameStatTotal.levels3Stars == LevelCount()),
                new Achievement(AchievementName.AchievementCompleteFullRaceWithoutCrash, null, (a, s) => s.GameStatTotal.isWinRace && s.GameStatTotal.Collisions == 0),
                new Achievement(AchievementName.AchievementBeatBronzeGhostBySeconds, 10f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Bronze, (float)a.completionConditionParameter)),
                new Achievement(AchievementName.AchievementBeatSilverGhostBySeconds, 10f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Silver, (float)a.completionConditionParameter)),
                new Achievement(AchievementName.AchievementBeatGoldGhostBySeconds, 10f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Gold, (float)a.completionConditionParameter)),
                new Achievement(AchievementName.AchievementDriveDistanceTotal, 100 * metresPerMile, (a, s) => s.VehicleStats.Sum(v => v.Distance + v.DistanceReverse) >= (float)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementWinRaceInBackwardDirection, null, (a, s) => s.GameStatTotal.isWinRace && s.currentCarStats.FinishInReversedDirection),
                new Achievement(AchievementName.AchievementDriftIntoFinishZone, null, (a, s) => s.GameStatTotal.isWinRace && s.currentCarStats.FinishWithDrift),
                new Achievement(AchievementName.AchievementHighSpeedDriftWithoutCrashing, 50 * metresPerMile / 3600f, (a, s) => s.currentCarStats.DriftValidSpeed >= (float)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementCarAirborne, 20f, (a, s) => s.currentCarStats.AirbornDistance >= (float)a.completionConditionParameter),
                new Achievement(AchievementName.AchievementBeatEasyGhost1, 0f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Bronze, (float)a.completionConditionParameter)),
                new Achievement(AchievementName.AchievementBeatMediumGhost1, 0f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Silver, (float)a.completionConditionParameter)),
                new Achievement(AchievementName.AchievementBeatExpertGhost1, 0f, (a, s) => BeatGhost(s, SinglePlayerChallangeType.Gold, (float)a.completionConditionParameter)),
            };

            foreach (Achievement achievement in achievements)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, so an achievement that was never
                // stored starts uncompleted.
                achievement.wasAchieved = PlayerPrefs.GetInt(achievement.GetAchievementID()) == 1;
                achievement.AchievementCompleted += OnAchievementCompleted;
            }
        }

        /// <summary>
        /// From now on each run registered by StatisticsManager is checked.
        /// </summary>
        public void Init()
        {
            // Without this subscription no achievement is ever checked.
            StatisticsManager.Instance.LevelStatsRegistered += CheckAchievements;
            // The LevelLoaded hook is attached on each GameManager initialisation, because it uses
            // GameManager.Instance.
            GameManager.InstanceInit += HandleGameManagerInit;
        }

        private void HandleGameManagerInit()
        {
            GameManager.Instance.LevelLoaded += CountRewinds;
        }

        // Runs after StatisticsManager reloaded the statistics for the level.
        private void CountRewinds()
        {
            // Example: 4 rewinds before the level and 5 at the finish means the run used one,
            // which the rewind-and-gold achievement requires.
            rewindsBeforeRun = StatisticsManager.Instance.Stats.GameStatTotal.rewindUseCount;
        }

        public bool IsAchievementCompleted(AchievementName name)
        {
            // False both for an uncompleted achievement and for a name that is not in the list.
            return achievements.Exists(a => a.name == name && a.wasAchieved);
        }

        private void CheckAchievements()
        {
            StatisticsData stats = StatisticsManager.Instance.Stats;
            foreach (Achievement achievement in achievements)
            {
                // Completed achievements are skipped, so their checks are not run again.
                if (!achievement.wasAchieved && achievement.WasAchievementCompleted(stats))
                {
                    PlayerPrefs.SetInt(achievement.GetAchievementID(), 1);
                    achievement.wasAchieved = true;
                }
            }
            // One save after the loop writes all newly completed ids at once.
            PlayerPrefs.Save();
        }

        private static bool DroveAllVehicles(Achievement achievement, StatisticsData stats)
        {
            // Every VehicleType value (Pickup, Van, Truck) needs a stats entry with positive
            // forward plus reverse distance; a single type never driven fails the whole check.
            return Enum.GetValues(typeof(Garage.VehicleType)).Cast<Garage.VehicleType>()
                .All(type => stats.VehicleStats.Exists(v => v.VehicleType == type && v.Distance + v.DistanceReverse > 0f));
        }

        /// <summary>
        /// Number of levels in all modes. StatisticsManager's levelsMin1Stars and levels3Stars count
        /// the current vehicle's levels with saved stars on Normal, mode by mode, so they reach it
        /// once every level has them (LevelsStats keeps levels by name only, which modes share).
        /// </summary>
        private static int LevelCount()
        {
            // Example: with 10, 12 and 8 levels in Classic, Expert and Sandbox, this returns 30.
            return Enum.GetValues(typeof(GameMode)).Cast<GameMode>().Sum(mode => LevelDataManager.Instance.GetLevelList(mode).Length);
        }

        /// <summary>
        /// The run just finished won a single player challenge against that ghost, at least
        /// margin seconds ahead of it.
        /// </summary>
        private static bool BeatGhost(StatisticsData stats, SinglePlayerChallangeType ghost, float margin)
        {
            LevelSettings level = GameSettings.Instance.levelSettings;
            // Example: a ghost total of 60 s against a run time of 48 s plus a 1 s penalty gives
            // 60 − 49 = 11 ≥ 10, so the by-seconds achievement passes. A loss, another gameplay
            // type or another ghost fails before the times are compared.
            return stats.GameStatTotal.isWinRace && level.GameplayType == GameplayType.SinglePlayerChallenge
                && level.SinglePlayerChallengeType == ghost
                && GhostManager.Instance.ghostCar.GetGhostTotalTime() - (GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime) >= margin;
        }

        /// <summary>
        /// Hooked to every achievement's own completion event in the constructor; logs the name and
        /// forwards it to AchievementManager listeners.
        /// </summary>
        private void OnAchievementCompleted(AchievementName name)
        {
            Debug.Log("Achievement completed: " + name);
            if (AchievementCompleted != null)
            {
                AchievementCompleted(name);
            }
        }
    }
}
