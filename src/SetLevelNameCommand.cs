/*
 * On press, runs the base button handling, then copies levelName into the level settings of the
 * shared GameSettings instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLevelNameCommand : ButtonCommand {

    public string levelName;

    protected override void HandlePressed(Button button) {
        base.HandlePressed(button);
        Settings.GameSettings.Instance.levelSettings.LevelName = levelName;
    }
}
