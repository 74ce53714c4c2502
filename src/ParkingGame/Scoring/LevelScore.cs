using UnityEngine;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Score of the run just played, against the level's star limits and its saved best.
	/// </summary>
	public class LevelScore : IScore
	{
		public int finalScore { get; private set; }

		public bool isHighscore { get; private set; }

		public bool isFirst { get; private set; }

		public bool AllStars { get; private set; }

		public int StarCount { get; private set; }

		/// <summary>
		/// Elapsed plus penalty time.
		/// </summary>
		public float ScoredTime { get; private set; }

		/// <summary>
		/// A success earns one star plus one per limit in starTimes that the scored time is
		/// within, and 1000 points a star plus 10 a second under 100 s. A failure scores nothing.
		/// </summary>
		public LevelScore(bool success, float scoredTime, float[] starTimes, LevelScoreData saved)
		{
			this.ScoredTime = scoredTime;
			if (!success)
			{
				return;
			}
			this.StarCount = 1;
			foreach (float limit in starTimes)
			{
				if (scoredTime <= limit)
				{
					this.StarCount++;
				}
			}
			this.AllStars = this.StarCount == 3;
			this.finalScore = this.StarCount * 1000 + Mathf.Max(0, 1000 - Mathf.RoundToInt(scoredTime * 10f));
			this.isFirst = saved.LevelState != LevelState.Done;
			this.isHighscore = this.finalScore > saved.ScoreBest;
		}
	}
}
