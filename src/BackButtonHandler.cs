/*
 * Turns the Escape key (which Unity also reports for the Android back button) and the Menu key
 * into navigation actions. Both keys are polled in Update. A back press runs through a chain of
 * checks in priority order, and the first one that matches wins. In turn it may be ignored while a
 * video ad cycle runs, end the game, trigger a rematch, close a popup, go back one menu, toggle
 * the pause menu, return to the menu scene, or ask whether to quit. Ad events subscribed in Start
 * and removed in OnDestroy keep the flags that this chain reads. The exit popup listens for its
 * button click only while it is shown.
 */
using UnityEngine;
using System.Linq;
using AMPWF;
using ParkingGame.Gameplay;

public class BackButtonHandler : MonoBehaviour
{
    private readonly string closeGamePopupTitle = "Exit Game";

    private readonly string closeGamePopupText = "Do you want to exit the game?";

    /// <summary>
    /// The click handler compares the returned label with element 0, so "YES" quits and any other
    /// value resumes; reordering this array changes which button exits.
    /// </summary>
    private readonly string[] closeGamePopupButtons = new string[2] { "YES", "NO" };

    private readonly string pauseMenuName = "PauseMenu";

    private readonly string loadinMenuName = "Loading";

    private readonly string settingsMenuName = "Settings";

    /// <summary>
    /// A back press does not close these popups; it falls through to the go-back and pause logic
    /// below.
    /// </summary>
    private readonly string[] ignoredPopups = new string[] { "DrivePopup", "UnlockPopup", "BackgroundMenu" };

    /// <summary>
    /// Stops a second back press from showing another exit popup and adding a second click
    /// subscription; it is cleared only when the player declines to quit.
    /// </summary>
    private bool closeGamePopupOpened;

    /// <summary>
    /// True from VideoAdCycleStarted until the cycle completes, is canceled or fails; while it is
    /// set, back presses do nothing.
    /// </summary>
    private bool videoAdsIsRuning;

    private bool moreGamesClosing;

    private bool interstitialAdDisplayed;

    /// <summary>
    /// Holds a text description of the branch the last back press took, for diagnostics.
    /// </summary>
    private string actionText = string.Empty;

    private int qualitystartValue;

    private void Awake()
    {
        // Reads -1 when the key has never been saved.
        qualitystartValue = PlayerPrefs.GetInt("QualitySelected", -1);
    }
    private void Start()
    {
        // These are static events, so they are paired with the removals in OnDestroy; otherwise a
        // destroyed handler would stay subscribed.
        VideoAdRequest.VideoAdCycleStarted += VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted += VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled += VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed += VideoAdFailedEvent;
        PluginManager.InterstitialDisplayedEvent += InterstitialDisplayedEvent;
        AdManager.FullscreenAdEnded += InterstitialHideEvent;
    }

    private void OnDestroy()
    {
        VideoAdRequest.VideoAdCycleStarted -= VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted -= VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled -= VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed -= VideoAdFailedEvent;
        PluginManager.InterstitialDisplayedEvent -= InterstitialDisplayedEvent;
        AdManager.FullscreenAdEnded -= InterstitialHideEvent;
    }

    private void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so one press triggers one
        // action.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleBackButton();
        }

        if (Input.GetKeyUp(KeyCode.Menu))
        {
            HandleMenuButton();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saves prefs when the app goes to the background, since it may be killed there
            // without quitting normally.
            PlayerPrefs.Save();
        }
    }

    private void HandleBackButton()
    {
        if (this.videoAdsIsRuning)
        {
            this.actionText = "GO BACK is IGNORED - videoAdsIsRuning";
        }
        else if (null != GameStateRecorder.Instance && GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
        {
            this.actionText = "End Rewind";
            // During a rewind, back ends the game instead of opening the pause menu.
            CrashHandling.Instance.EndGame();
        }else if(GameManager.Instance != null && GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.CheckingContinue && MenuManager.Instance.CurrentPopupMenu != null)
        {
            this.actionText = "CheckingContinue -> END GAME ";
            MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
            CrashHandling.Instance.EndGame();
        } else if(ScreenControl.Instance.resultWindowControl.isActiveAndEnabled)
        {
            // While the result window is showing, back acts exactly like its rematch button and
            // nothing else runs.
            ScreenControl.Instance.resultWindowControl.RematchButton();
        }
        else
        {
            // The pause and loading popups are excluded here: the pause menu is toggled further
            // down, and loading is never dismissed by back.
            if (MenuManager.Instance.CurrentPopupMenu != null
                && MenuManager.Instance.CurrentPopupMenu.name != this.pauseMenuName
                && MenuManager.Instance.CurrentPopupMenu.name != this.loadinMenuName)
            {
                if (!ignoredPopups.Any(x => x == MenuManager.Instance.CurrentPopupMenu.name))
                {
                    this.actionText = "CurrentPopupMenu != pauseMenuName " + MenuManager.Instance.CurrentPopupMenu.name;

                    MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);

                    // Any AMPWF windows are hidden along with the popup, and the return below
                    // makes one press close only one popup.
                    if (ScreenControl.IsAnyWindowActive())
                    {
                        PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.HideAMPWFWindows();
                    }

                    return;
                }
            }

            // Because && binds tighter than ||, this reads as: (at least one window in the cycle,
            // not in the menu scene, GameManager present and not on the end screen) OR more than
            // one window in the cycle. For example, in the menu scene two windows go back one,
            // while one window falls through.
            if (MenuManager.Instance.WindowsInCycle > 0
                && !UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName)
                && (GameManager.Instance != null
                && GameManager.Instance.GameState != GameState.EndGameScreen)
                || MenuManager.Instance.WindowsInCycle > 1)
            {
                // When the current menu is the pause menu, the press falls through so the toggle
                // below closes it instead of GoBack.
                if (MenuManager.Instance.CurrentMenu.name != this.pauseMenuName)
                {
                    this.actionText = "GO BACK";
                    MenuManager.Instance.GoBack();
                    return;
                }
            }

            if (GameManager.Instance != null)
            {
                this.actionText = "GameManager!=null ";

                MenuWindow pauseMenu = MenuManager.Instance.GetMenu(this.pauseMenuName);

                if (GameManager.Instance.GameState == GameState.EndGameAnimation
                        || GameManager.Instance.GameState == GameState.LoadingLevel
                        || GameManager.Instance.GameState == GameState.None
                        || GameManager.Instance.GameState == GameState.RestartingLevel)
                {
                    // During transitional states (end animation, loading, none, restarting) the
                    // press is swallowed.
                    this.actionText += "!!! Ignore Back Button";
                }
                else if (GameManager.Instance.GameState == GameState.EndGameScreen
                    || GameManager.Instance.GameState == GameState.EndGameStory)
                {
                    this.actionText += "!!! GameState.EndGameScreen";

                    // The loading menu is opened first so it covers the screen while the menu
                    // scene loads.
                    MenuManager.Instance.OpenMenu("Loading", false);

                    UnitySceneManager.LoadUnityScene("menu");
                }
                else
                {
                    // The pause menu toggles: open or opening closes it, closed or closing opens it.
                    if (pauseMenu != null && (pauseMenu.CurrentMenuState == MenuWindow.MenuState.Open
                            || pauseMenu.CurrentMenuState == MenuWindow.MenuState.Opening))
                    {
                        this.actionText += "Close Pause Menu" + this.pauseMenuName;
                        MenuManager.Instance.CloseMenu(this.pauseMenuName);
                    }
                    else if (pauseMenu != null && (pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closed
                            || pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closing))
                    {
                        // Builds a snapshot of the cycle count, game state, recorder state, crash
                        // flag and menu names before the pause menu opens.
                        this.actionText += " Cycle:" + MenuManager.Instance.WindowsInCycle
                            + " GameState:" + (GameManager.Instance == null ? "NULL" : GameManager.Instance.GameState.ToString())
                            + " GameStateRecorder:" + (GameStateRecorder.Instance == null ? "NULL" : GameStateRecorder.Instance.State.ToString())
                            + " IsHandlingCrash: " + (CrashHandling.Instance == null ? "NULL": CrashHandling.Instance.IsHandlingCrash.ToString())
                            +" CurrentMenu.name:"+(MenuManager.Instance.CurrentMenu == null?"NULL":MenuManager.Instance.CurrentMenu.name)
                            + " CurrentPopupMenu.name:" + (MenuManager.Instance.CurrentPopupMenu == null ? "NULL" : MenuManager.Instance.CurrentPopupMenu.name);
                        MenuManager.Instance.OpenMenu(this.pauseMenuName);
                    }
                    else if (AMMoreGamesProvider.IsShowed)
                    {
                        // do nothing;                        
                    }
                    else
                    {
                        this.actionText += "Close Game Popup!";
                        // Reached when the pause menu was not found, or its state is none of the
                        // four checked, and the more-games screen is not showing.
                        this.OpenCloseGamePopup();
                    }
                }
            }
            else if (AMMoreGamesProvider.IsShowed)
            {

            }
            else
            {
                this.actionText = "ELSE";
                // With no GameManager (outside a level), back asks whether to quit unless the
                // more-games screen is up.
                this.OpenCloseGamePopup();
            }
        }
    }

    /// <summary>
    /// Repeats the back-button checks for the game scene but skips popup closing, the result window
    /// and go-back; in the menu scene it opens settings instead.
    /// </summary>
    private void HandleMenuButton()
    {
        if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
        {
            if (this.videoAdsIsRuning)
            {

            }
            else if (null != GameStateRecorder.Instance && GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
            {
                CrashHandling.Instance.EndGame();
            }
            else if (GameManager.Instance != null && GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.CheckingContinue && MenuManager.Instance.CurrentPopupMenu != null)
            {
                MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
                CrashHandling.Instance.EndGame();
            }
            else
            {
                if (GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameAnimation
                    || GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.LoadingLevel
                    || GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.None
                    || GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.RestartingLevel)
                {
                    //Ignore Back Button
                }
                else if (GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameScreen
                    || GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameStory)
                {
                    MenuManager.Instance.OpenMenu("Loading", false);
                    UnitySceneManager.LoadUnityScene("menu");
                }
                else
                {
                    MenuWindow pauseMenu = MenuManager.Instance.GetMenu(this.pauseMenuName);
                    // The Menu key only opens the pause menu, and only when it is fully Closed; it
                    // never closes it.
                    if (pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closed)
                    {
                        MenuManager.Instance.OpenMenu(this.pauseMenuName);
                    }
                }
            }
        }
        else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
        {
            MenuManager.Instance.OpenMenu(this.settingsMenuName);
        }
    }

    private void OpenCloseGamePopup()
    {
        if (!this.closeGamePopupOpened)
        {
            // Subscribing before the popup is shown makes sure the answer is received.
            PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;

            if (GameManager.Instance != null)
            {
                // Pauses the level while the question is on screen;
                // HandlePluginManagerPopupButtonClickEvent unpauses it if the player declines.
                GameManager.Instance.PauseLevel(true);
            }

            PluginManager.ShowPopup(this.closeGamePopupTitle, this.closeGamePopupText, this.closeGamePopupButtons);
            this.closeGamePopupOpened = true;
        }
    }

    private void HandlePluginManagerPopupButtonClickEvent(string value)
    {
        // Unsubscribes on the first click, so each shown popup handles exactly one answer.
        PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;

        // Saves before a possible Application.Quit so no progress is lost.
        PlayerPrefs.Save();

        if (value == this.closeGamePopupButtons[0])
        {
            Application.Quit();
        }
        else
        {
            this.closeGamePopupOpened = false;
            if (GameManager.Instance != null)
            {
                GameManager.Instance.PauseLevel(false);
            }
        }
    }

    private void InterstitialDisplayedEvent(string provider)
    {
        // Set when an interstitial is shown and cleared by InterstitialHideEvent when the
        // fullscreen ad ends.
        this.interstitialAdDisplayed = true;
    }

    private void InterstitialHideEvent()
    {
        this.interstitialAdDisplayed = false;
    }

    private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant obj)
    {
        // Failure, cancel and success all end the cycle, so each one clears the flag that blocks
        // back presses.
        this.videoAdsIsRuning = false;
    }

    private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant obj)
    {
        this.videoAdsIsRuning = false;
    }

    private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant obj)
    {
        this.videoAdsIsRuning = false;
    }

    private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant obj)
    {
        // Set at the start of a video ad cycle so back presses are ignored until one of the three
        // end events arrives.
        this.videoAdsIsRuning = true;
    }
}
