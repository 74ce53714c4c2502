using Garage;

namespace ParkingGame.Statistics
{
    /// <summary>
    /// One finished run, won or failed.
    /// </summary>
    [System.Serializable]
    public class LevelHistoryData
    {
        public int Score;
        public int StarCount;
        public bool PlayedFirstTime;
        public bool WasHighscore;
        public VehicleType Vehicle;
        public GameDifficulty GameDifficulty;
        public string LevelName;
    }
}
