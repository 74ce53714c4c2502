/// <summary>
/// Game difficulty levels; Normal is the only value this enum defines.
/// </summary>
public enum GameDifficulty
{
	Normal
}
