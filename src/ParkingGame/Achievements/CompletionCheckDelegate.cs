using ParkingGame.Statistics;

namespace ParkingGame.Achievements
{
    /// <summary>
    /// Tells whether the statistics fulfil the achievement (its completionConditionParameter
    /// holds the threshold, if any).
    /// </summary>
    public delegate bool CompletionCheckDelegate(Achievement achievement, StatisticsData stats);
}
