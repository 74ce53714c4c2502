using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ParkingGame.Statistics
{
    /// <summary>
    /// Everything StatisticsManager saves: game totals, per vehicle and per level totals, and the
    /// history of finished runs. The current entries point at the last finished run's vehicle and
    /// level and are not saved.
    /// </summary>
    [System.Serializable]
    public class StatisticsData
    {
        public GameStatTotals GameStatTotal = new GameStatTotals();
        public List<VehicleStats> VehicleStats = new List<VehicleStats>();
        public List<LevelStatTotals> LevelsStats = new List<LevelStatTotals>();
        public List<LevelHistoryData> LevelHistory = new List<LevelHistoryData>();

        [JsonIgnore]
        public VehicleStats currentCarStats;
        [JsonIgnore]
        public LevelStatTotals currentLevelStats;

        public void AddScoreToHistory(LevelHistoryData entry)
        {
            LevelHistory.Add(entry);
        }
    }
}
