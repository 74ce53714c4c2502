/// <summary>
/// Kinds of play session; ghost achievements check for SinglePlayerChallenge.
/// </summary>
public enum GameplayType
{
	SinglePlayer,
	Tutorial,
	SinglePlayerChallenge,
	AsyncMultiplayer,
	AsyncMultiplayerTournament,
	MultiplayerChallenge
}
