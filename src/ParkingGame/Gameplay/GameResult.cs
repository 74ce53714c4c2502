namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Success, Succeeded and VICTORY are one value under the names the callers use.
	/// </summary>
	public enum GameResult
	{
		Success,
		Succeeded = Success,
		VICTORY = Success,
		Failed
	}
}
