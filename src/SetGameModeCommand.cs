/// <summary>
/// A mode button's command: chooses the mode in the shared settings, as SetLevelNameCommand chooses the level.
/// </summary>
public class SetGameModeCommand : ButtonCommand {

    public GameMode gameMode;

    protected override void HandlePressed(Button button) {
        base.HandlePressed(button);
        Settings.GameSettings.Instance.levelSettings.GameMode = gameMode;
    }
}
