/*
 * Shows this object's MenuWindow once after a multiplayer ranking reset, on the "LevelsMap" menu.
 * It also requires that no popups are open and that the levels map help was already shown. A
 * persisted pref flag carries the request across sessions: Start listens to menu changes only
 * while the flag is set, and each reset re-arms listening. Once the menu conditions hold, the
 * listeners are removed. The popup opens and the flag is cleared only if reward availability
 * matches stateWithAnyRewardAvailable.
 */
using UnityEngine;
using PluginAgents.ValvitixAsyncMultiplayer;

public class ShowPopupAfterMultiplayerRankingReset : MonoBehaviour
{
    static string menuName = "LevelsMap";
    /// <summary>
    /// Selects which reward case this popup serves. With true it opens only when a reward is
    /// available.
    /// </summary>
    public bool stateWithAnyRewardAvailable;

	// Use this for initialization
	void Start ()
	{
        if(PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.ShouldShowMultiplayerRankingEndedPopup.ToString()) == 1)
        {
            MenuManager.Instance.MenuOpened += HandleMenuOpenedClosed;
            MenuManager.Instance.MenuClosed += HandleMenuOpenedClosed;
        }

        ValvitixAsyncMultiplayerManager.RankingReset += HandleRankingReset;
	}

    void HandleMenuOpenedClosed (MenuWindow menu)
    {
        CheckIfCanShow();
    }

    void CheckIfCanShow()
    {
        // Menu-driven checks query RewardManager live, while a reset passes in the value it
        // carries.
        CheckIfCanShow(AMPWF.RewardManager.IsAnyRewardAvailable());
    }

    void CheckIfCanShow(bool anyRewardAvailable)
    {
        // Matched against the current menu's GameObject name.
        if(MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == menuName && MenuManager.Instance.OpenPopups == 0)
        {
            if(PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.WasLevelsMapHelpShown.ToString(), 0) == 1)
            {
                if(PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.ShouldShowMultiplayerRankingEndedPopup.ToString(), 0) == 1)
                {
					// Listening stops here even when reward availability does not match.
					MenuManager.Instance.MenuOpened -= HandleMenuOpenedClosed;
					MenuManager.Instance.MenuClosed -= HandleMenuOpenedClosed;

                    // On a mismatch the flag stays 1, so the next Start subscribes again.
                    if(anyRewardAvailable == stateWithAnyRewardAvailable)
                    {
                        MenuManager.Instance.OpenMenu(GetComponent<MenuWindow>());
                        
                        PluginAgents.RemotePrefsAgent.SetInt(PrefNamesInt.ShouldShowMultiplayerRankingEndedPopup.ToString(), 0);
                    }
                }
            }
        }
    }

    void HandleRankingReset (bool anyRewardAvailable)
	{
		// Removes the handlers before adding them, so repeated resets never stack duplicate
		// handlers.
		MenuManager.Instance.MenuOpened -= HandleMenuOpenedClosed;
		MenuManager.Instance.MenuClosed -= HandleMenuOpenedClosed;
		MenuManager.Instance.MenuOpened += HandleMenuOpenedClosed;
		MenuManager.Instance.MenuClosed += HandleMenuOpenedClosed;

		CheckIfCanShow(anyRewardAvailable);
	}

	void OnDestroy ()
    {
		MenuManager.Instance.MenuOpened -= HandleMenuOpenedClosed;
		MenuManager.Instance.MenuClosed -= HandleMenuOpenedClosed;
		ValvitixAsyncMultiplayerManager.RankingReset -= HandleRankingReset;
	}
}
