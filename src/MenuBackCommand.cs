/*
 * Runs the base button handling on press, then hides the multiplayer manager's AMPWF windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBackCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.HideAMPWFWindows();
    }
}
