/*
 * Phases of a run; GameManager's Update adds time only while Playing.
 */
namespace ParkingGame.Gameplay
{
	public enum GameState
	{
		None,
		LoadingLevel,
		Playing,
		CheckingContinue,
		EndGameAnimation,
		EndGameScreen,
		EndGameStory,
		RestartingLevel
	}
}
