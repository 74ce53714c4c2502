/*
 * Result of a finished run; SaveScore keeps its best finalScore and StarCount.
 */
namespace ParkingGame.Scoring
{
	public interface IScore
	{
		int finalScore { get; }

		bool isHighscore { get; }

		bool isFirst { get; }

		bool AllStars { get; }

		int StarCount { get; }

		float ScoredTime { get; }
	}
}
