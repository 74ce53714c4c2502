/// <summary>
/// Game modes, each with its own level list and config. Sandbox and any mode after it are free
/// driving (LevelSettings.IsModeSandbox).
/// </summary>
public enum GameMode
{
	Classic,
	Expert,
	Sandbox
}
