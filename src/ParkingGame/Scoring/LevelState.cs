namespace ParkingGame.Scoring
{
	/// <summary>
	/// Locked, then Unlocked (playable, never played), NOT_DONE (played, never finished), Done.
	/// </summary>
	public enum LevelState
	{
		Locked,
		Unlocked,
		NOT_DONE,
		Done
	}
}
