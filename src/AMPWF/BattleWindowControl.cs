/*
 * Runs a window that shows either the player's battles or a global highscore table, and sends the
 * matching refresh requests through the Client singleton. Show hides the avatar chooser and runs
 * Init once. It then switches to the Battles state, draws the cached battles and asks the server
 * for fresh ones. Init subscribes UpdateBattles to Client.GotBattlesInfo, so each battles reply
 * redraws the list and restarts the autorefresh coroutine. When the coroutine fires,
 * RefreshBattleScreen either reloads Facebook friends or requests battles again. areBattlesShown
 * records whether the list is visible, so BackButton can leave the new-battle popup before it
 * hides the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    public class BattleWindowControl : WindowControl
    {
        public enum WindowState : int
        {
            Battles,
            Highscores,
        }

        /// <summary>
        /// Chooses which request RefreshButton and BackFromBackground send, and which side
        /// HighscoresButton toggles to.
        /// </summary>
        public WindowState windowState;
        public BattleWindowView battleWindowView;

        /// <summary>
        /// False only after ShowStartNewBattlePopup; UpdateBattles and a non-empty UpdateHighscores
        /// set it back to true.
        /// </summary>
        bool areBattlesShown;
        /// <summary>
        /// Counts RefreshBattleScreen calls so that every fifth one reloads friends instead of only
        /// battles.
        /// </summary>
        int refreshCounter;
        float lastRefreshTime;

        public void Show()
        {
            // Runs before the base Show check, so the avatar chooser is hidden even when the
            // window itself does not open.
            ScreenControl.Instance.chooseAvatarWindowControl.Hide();
            Init();
            if (!base.Show())
            {
                return;
            }
            windowState = WindowState.Battles;
            battleWindowView.SetState(WindowState.Battles);
            // Drops any single-player challenge action that a medal button in the career window
            // stored before this window opened.
            MultiplayerState.singlePlayerGameAction = null;
            // Draws the cached PlayerProfile.currentBattles at once; the request in the next line
            // brings fresh data, which arrives through GotBattlesInfo.
            UpdateBattles();
            RefreshBattles();
        }

        public void Init()
        {
            // Init runs its body only once, so the mission label and both event subscriptions are
            // not duplicated on repeated Show calls.
            if (isInitialized)
            {
                return;
            }

            base.Init();

            battleWindowView = GetComponent<BattleWindowView>();
            // The label is created far off screen and then moved under Popup/MissionLabel, where
            // it is placed at the local origin and scaled to 0.83.
            battleWindowView.missionLabel = (GameObject)Instantiate(Resources.Load("AMPWFResources/TruckerMissionLabel"), new Vector3(19970f, 30000f, 30000f), Quaternion.identity);
            battleWindowView.missionLabel.transform.SetParent(battleWindowView.transform.Find("Popup/MissionLabel"));
            battleWindowView.missionLabel.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);
            battleWindowView.missionLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
            battleWindowView.missionText = battleWindowView.missionLabel.transform.Find("MissionText").GetComponent<Text>();
            battleWindowView.missionLabel.transform.Find("BlueBackground").gameObject.SetActive(true);
            battleWindowView.missionLabel.transform.Find("YellowBackground").gameObject.SetActive(false);

            // Battle replies from the Client call UpdateBattles directly, and the app returning
            // from background calls BackFromBackground.
            Client.Instance.GotBattlesInfo += UpdateBattles;
            PluginManager.BackFromBackgroundEvent += BackFromBackground;
            isInitialized = true;
        }

        void Awake()
        {
            // Starts the autorefresh timer as soon as the component wakes, before Init or Show has
            // run.
            StartAutorefreshBattlesTimer();
        }

        public void UpdateBattles()
        {
            // Leaves the view and the timer untouched while isRegistered is false.
            if (!this.isRegistered)
            {
                return;
            }
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                battleWindowView.UpdateBattles(PlayerProfile.currentBattles);

                areBattlesShown = true;
            }
            else
            {
                battleWindowView.ShowError();
            }
            // Runs on the online and the offline path, so autorefresh keeps rescheduling even
            // without a network.
            StartAutorefreshBattlesTimer();
        }

        public void UpdateHighscores(Ranking[] highscoreInfos)
        {
            if (!this.isRegistered)
            {
                return;
            }
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // A null or empty ranking array leaves the table unchanged and shows no error.
                if (highscoreInfos != null && highscoreInfos.Length > 0)
                {
                    battleWindowView.UpdateHighscores(highscoreInfos);
                    areBattlesShown = true;
                }
            }
            else
            {
                battleWindowView.ShowError();
            }
        }

        public void ShowStartNewBattlePopup()
        {
            // Clearing the flag lets BackButton return to the battle list instead of closing the
            // window.
            areBattlesShown = false;
            battleWindowView.ShowStartNewBattlePopup();
        }

        public void StartNewBattleButton()
        {
            ShowStartNewBattlePopup();
        }

        public void StartBattleFriendButton()
        {
            if (PluginManager.IsFacebookLoggedIn())
            {
                Client.Instance.fbHandler.CallAppRequestAsFriendSelector();
            }
            else
            {
                AMPWFHandler.LoginToFB();
            }
        }

        public void StartBattleRandomButton()
        {
            var request = Client.Instance.PlayRandomBattleRequest();
            // The window hides right away, so these handlers only set the view's error state for
            // its next display.
            request.RequestFailed += () => { battleWindowView.DisplayError(true); };
            request.RequestSucceeded += () => { battleWindowView.DisplayError(false); };
            Hide();
        }

        public void StartBattleInviteButton()
        {
        }

        public void HighscoresButton()
        {
            if (windowState == WindowState.Battles)
            {
                windowState = WindowState.Highscores;
                battleWindowView.SetState(windowState);
                RefreshHighscores();
            }
            else
            {
                windowState = WindowState.Battles;
                battleWindowView.SetState(windowState);
                RefreshBattles();
            }
        }

        public void RefreshButton()
        {
            if (windowState == WindowState.Battles)
            {
                RefreshBattles();
            }
            else
            {
                RefreshHighscores();
            }
        }

        public void BackButton()
        {
            // Example: the popup is open with 3 cached battles, so Back redraws the list and sets
            // the flag. A second Back then hides the window. With no cached battles, Back always
            // hides.
            if (!areBattlesShown && PlayerProfile.currentBattles != null && PlayerProfile.currentBattles.Length > 0)
            {
                UpdateBattles();
            }
            else
            {
                Hide();
            }
        }

        public void CancelBattleClicked(Battle battle)
        {
            // Does nothing while touches are disabled. When multiplayer is blocked, it shows a
            // connection popup instead of the confirmation.
            if (MultiplayerState.touchesEnabled)
            {
                if (!MultiplayerState.multiplayerBlocked)
                {
                    AMPWFHandler.OnTracking(AMPWFTrackingType.CancelBattle);
                    ScreenControl.Instance.popupWindowControl.AskForConfirmation("Cancel battle?", delegate
                    {
                        // The cancel request is sent only if the player confirms.
                        Client.Instance.CancelBattleRequest(battle);
                    });
                }
                else
                {
                    ScreenControl.Instance.popupWindowControl.Show("Internet connection unavailable. Check your connection.", AMPWFManager.Instance.LoadingPopupOkButton, AMPWFManager.Instance.LoadingPopupBackButton, "Retry", "CloseMP");
                }
            }
        }

        public void RefreshBattles()
        {
            // Two refresh requests are created, and only the second one's outcome updates the
            // error display.
            Client.Instance.RefreshBattlesRequest();
            var request = Client.Instance.RefreshBattlesRequest();
            // Both outcomes hide the loading window that RefreshBattleScreen may have shown.
            request.RequestFailed += () => { battleWindowView.DisplayError(true); ScreenControl.Instance.loadingWindowControl.Hide(); };
            request.RequestSucceeded += () => { battleWindowView.DisplayError(false); ScreenControl.Instance.loadingWindowControl.Hide(); };
        }

        void RefreshHighscores()
        {
            // The request is queued rather than sent here. RequestSent is assigned, replacing any
            // earlier handler, while the failure and success handlers are added.
            var request = AMPWFRequests.GetGlobalHighscores(GetGlobalHighscoresSuccesful, AMPWF.AMPWFManager.Instance.categoryToShowChallenges, MultiplayerSettings.topScores, null);
            request.RequestSent = () => ScreenControl.Instance.loadingWindowControl.Show("RetrievingGlobalHighscore", "RETRIEVING GLOBAL HIGHSCORES...");
            request.RequestFailed += () => { battleWindowView.DisplayError(true); ScreenControl.Instance.loadingWindowControl.Hide(); };
            request.RequestSucceeded += () => { battleWindowView.DisplayError(false); ScreenControl.Instance.loadingWindowControl.Hide(); };
            Client.Instance.requestQueue.Add(request);
        }

        /// <summary>
        /// Uses only the rankings and ignores the user's own entry, the total count and the timing
        /// values.
        /// </summary>
        private void GetGlobalHighscoresSuccesful(Ranking[] rankings, Ranking userRanking, int totalRecordsCount, int? secondsToEnd, int? week)
        {
            UpdateHighscores(rankings);
        }

        public void RefreshBattleScreen()
        {
            if (PluginManager.IsFacebookLoggedIn())
            {
                {
                    // Counter trace: the first call sees 0, reloads friends, resets to 0 and then
                    // increments to 1. Calls seeing 1 to 4 only refresh battles, and the call
                    // seeing 5 reloads again. More than 60 seconds since the last call also forces
                    // a reload.
                    if (refreshCounter % 5 == 0 || (Time.realtimeSinceStartup - lastRefreshTime > 60))
                    {
                        refreshCounter = 0;
                        ScreenControl.Instance.loadingWindowControl.Show("UpdatingBattles", "UPDATING BATTLES...");
                        AMPWFManager.Instance.fbHandler.GetFriendsListAndPhotos();
                    }
                    else
                    {
                        RefreshBattles();
                    }
                }
            }
            else
            {
                RefreshBattles();
            }
            // Both values update on every path, including when Facebook is not logged in.
            lastRefreshTime = Time.realtimeSinceStartup;
            refreshCounter++;
        }

        private void StartAutorefreshBattlesTimer()
        {
            // Stopping first keeps a single pending coroutine. The string must match the
            // coroutine's method name for both start and stop.
            StopAutorefreshBattlesTimer();
            // A setting of zero or less disables autorefresh after any pending run has been
            // stopped.
            if (MultiplayerSettings.timeToAutoRefresh <= 0)
            {
                return;
            }
            StartCoroutine("AutorefreshBattlesCoroutine");
        }

        private void StopAutorefreshBattlesTimer()
        {
            StopCoroutine("AutorefreshBattlesCoroutine");
        }

        private	IEnumerator AutorefreshBattlesCoroutine()
	    {
            // Waits once and does not loop. The next cycle needs StartAutorefreshBattlesTimer
            // again, which UpdateBattles calls.
            yield return WaitForSecondsRealTime.Wait(MultiplayerSettings.timeToAutoRefresh);
            RefreshBattleScreen();
	    }

        public void BackFromBackground()
        {
            if (!this.isRegistered)
            {
                return;
            }
            // Refreshes whichever mode was showing when the app went to the background.
            if (windowState == WindowState.Battles)
            {
                RefreshBattles();
            }
            else
            {
                RefreshHighscores();
            }
        }
    }
}
