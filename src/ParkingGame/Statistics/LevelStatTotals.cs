using Garage;

namespace ParkingGame.Statistics
{
    /// <summary>
    /// Runs of one level on one difficulty with one vehicle: won runs by star count, and fails.
    /// </summary>
    [System.Serializable]
    public class LevelStatTotals
    {
        public string LevelName;
        public GameDifficulty GameDifficulty;
        public VehicleType VehicleType;
        public int StarCount0Runs;
        public int StarCount1Runs;
        public int StarCount2Runs;
        public int StarCount3Runs;
        public int FailsCount;
    }
}
