namespace ParkingGame.Scoring
{
	/// <summary>
	/// Saved result of one level for one mode, difficulty and vehicle.
	/// </summary>
	public class LevelScoreData
	{
		public string LevelName { get; set; }

		public LevelState LevelState { get; set; }

		/// <summary>
		/// Best star count so far.
		/// </summary>
		public int StarCount { get; set; }

		public int ScoreBest { get; set; }
	}
}
