/*
 * Models one achievement. A pluggable checker delegate decides completion from the statistics data
 * and the stored parameter. Setting wasAchieved to true raises AchievementCompleted with the
 * achievement's name. Callers run WasAchievementCompleted and then set the flag themselves,
 * because the class never sets it on its own.
 */
using System;
using ParkingGame.Statistics;
using UnityEngine;

namespace ParkingGame.Achievements {
    public class Achievement {

        public AchievementName name;
        private bool _wasAchieved;

        public object completionConditionParameter;

        /// <summary>
        /// This is null when the name-only constructor is used, and then WasAchievementCompleted
        /// always returns false.
        /// </summary>
        private CompletionCheckDelegate completionChecker;
        private readonly string achievementPrefix = "achievement_";

        public Achievement(AchievementName name) {
            this.name = name;
        }

        public Achievement(AchievementName name, object completionParam, CompletionCheckDelegate completionChecker) {
            this.name = name;
            completionConditionParameter = completionParam;
            this.completionChecker = completionChecker;
        }

        public bool wasAchieved {
            get { return _wasAchieved; }
            // Every assignment of true raises the event, including repeated ones, while false only
            // clears the flag.
            set {
                _wasAchieved = value;
                if (value) {
                    OnAchievementCompleted();
                }
            }
        }

        public string GetAchievementID() {
            // The name is concatenated through its ToString(), so a name rendering as X gives
            // "achievement_X".
            return achievementPrefix + name;
        }

        public bool WasAchievementCompleted(StatisticsData stats) {
            if (completionChecker != null) {
                // The checker receives this achievement so it can read
                // completionConditionParameter.
                return completionChecker(this, stats);
            }
            return false;
        }

        public event Action<AchievementName> AchievementCompleted;

        private void OnAchievementCompleted() {
            if (AchievementCompleted != null) {
                AchievementCompleted(name);
            }
        }

    }
}
