/*
 * Turns gameplay, menu, ad, purchase, share, rating and multiplayer-popup events from other
 * singletons into named analytics events sent through PluginManager.LogEvent. Init subscribes the
 * handlers to static and singleton events. Each time a GameManager instance initialises,
 * HandleGameManagerInstanceInit builds the shared levelData parameters and subscribes to that
 * instance's game events and to the recorder's state changes. Per-level attempt state lives in
 * currentLevelData: HandleLevelLoaded creates it, restarts and rewinds count up in it, and it is
 * closed by a first successful finish or by leaving the level, which reports it as skipped. Many
 * handlers read the current scene and the MenuManager window stack to pick which event name to
 * send.
 */
using UnityEngine;
using IAP;
using System.Collections.Generic;
using PluginAgents;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Garage;
using ParkingGame.Waypoints;

namespace PluginAgents
{
    /// <summary>
    /// Reached as a lazily created shared instance through Instance; it holds no Unity object and
    /// reaches other systems only through their singletons and events.
    /// </summary>
    public class StatsTrackingController
    {
        /// <summary>
        /// These names are compared with MenuWindow.name to tell which window is current, so they
        /// must match the window names exactly, case included.
        /// </summary>
        private const string levelsMenuName = "Levels";
        private const string endGameMenuName = "EndGameMenuMulti"; // the end menu's name where it is opened and closed (LevelLoader, CustomPluginAgent)
        private const string settingsMenuName = "Settings";
        private const string storeMenuName = "Shop";
        private const string gameModeMenuName = "GameMode";
        /// <summary>
        /// Attempt record for the level being played; null until the first HandleLevelLoaded, and
        /// set back to null when a scene load leaves the game scene.
        /// </summary>
        private CurrentLevelData currentLevelData;
        /// <summary>
        /// Parameters shared by most gameplay events, rebuilt on each GameManager init; only
        /// HandleGameManagerInstanceInit sets it, so handlers that run before that pass null as
        /// their parameters.
        /// </summary>
        private Dictionary<string, string> levelData;


        /// <summary>
        /// Tracks one level's attempts across restarts and reloads of the same level and mode.
        /// </summary>
        public class CurrentLevelData
        {
            /// <summary>
            /// Starts as -1 cast to GameMode; HandleLevelLoaded overwrites it as soon as it fills
            /// the record.
            /// </summary>
            public GameMode gameMode = (GameMode)(-1);
            public string levelName;
            /// <summary>
            /// Set true at load when the level already has stars, or after the first successful
            /// finish; once true, no tries, rewinds or skipped events are sent for this record.
            /// </summary>
            public bool wasFinished;
            /// <summary>
            /// Counts GameRestart events; sent as count plus one when the level is skipped, and as
            /// is when it is finished.
            /// </summary>
            public int restartCounter;
            /// <summary>
            /// Counts entries into the recorder's Rewinding state.
            /// </summary>
            public int rewindCounter;
        }


        /// <summary>
        /// Member names become the logged event names through ToString, and some handlers add an
        /// underscore and a suffix, so renaming a member changes the name seen in analytics.
        /// </summary>
        public enum ActivityEvent
        {
            STARTED,
            RESTARTED,
            CRASHED,
            FINISHED,
            RESTART_GAME_MODE_OPENED,
            VIDEO_AD_UNLOCK,
            VIDEO_AD_CRASH,
            VIDEO_AD_SKIP_LEVEL,

            VIDEO_AD_REQUESTED,
            VIDEO_AD_SUCCESS,
            VIDEO_AD_FAIL,
            VIDEO_AD_CANCEL,

            STORE_POPUP_OPENED,
            PURCHASE_STARTED,
            PURCHASE_FINISHED,

            // Menu events
            MORE_GAMES,

            VIDEO_AD_CONTINUE,
            PLAY_BUTTON,
            UNLOCK_FOR_FREE_LEVEL,
            MAIN_MENU_OPTIONS,
            MAIN_MENU_SHARE,
            END_SCREEN_SHARE_LEVEL,
            MAIN_MENU_STORE,
            END_SCREEN_STORE_LEVEL,
            MAIN_MENU_RATE_ME,
            END_SCREEN_RATE_ME_LEVEL,

            END_SCREEN_RETRY_LEVEL,
            END_SCREEN_NEXT_LEVEL,

            BACK_TO_MAIN_MENU_SUCCESS_LEVEL,
            BACK_TO_MAIN_MENU_FAIL_LEVEL,

            END_SCREEN_MORE_GAMES_LEVEL,

            PLAY_BUTTON_FIRST_LAUNCH,

            TRIES_FINISHED_LEVEL,
            TRIES_SKIPPED_LEVEL,
            REWINDS_USED_LEVEL,

            FAILED_IN_FIRST_QUARTER_LEVEL,
            FAILED_IN_SECOND_QUARTER_LEVEL,
            FAILED_IN_THIRD_QUARTER_LEVEL,
            FAILED_IN_FOURTH_QUARTER_LEVEL,

            UPGRADE_PROPOSITION_SHOWN,
            UPGRADE_PROPOSITION_ACCEPTED,
            GET_BETTER_CAR_SHOWN,
            GET_BETTER_CAR_ACCEPTED_VIDEO,
            GET_BETTER_CAR_ACCEPTED_IAP
        }

        static StatsTrackingController instance;

        public StatsTrackingController()
        {
        }

        /// <summary>
        /// Creates the shared instance on first access. The public constructor still allows
        /// separate instances, which would not be the one returned here.
        /// </summary>
        public static StatsTrackingController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StatsTrackingController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Hooks every handler to its source, so MenuManager, LevelScoreDataManager, StoreManager
        /// and the game settings must be reachable through their Instance properties when it runs.
        /// Each call adds the handlers again, so a second call makes each event log twice.
        /// </summary>
        public void Init()
        {
            // Per-game subscriptions are made inside this handler, on the GameManager and
            // GameStateRecorder instances that exist when it fires.
            ParkingGame.Gameplay.GameManager.InstanceInit += HandleGameManagerInstanceInit;
            MenuManager.Instance.MenuOpened += HandleMenuOpened;
            MenuManager.Instance.MenuOpen += HandleMenuOpen;
            // VideoAdCycleStarted gets two handlers, this one and VideoAdRequestEvent below, and
            // both run on each cycle start.
            VideoAdRequest.VideoAdCycleStarted += HandleVideoAdCycleStarted;

            ParkingGame.Scoring.LevelScoreDataManager.Instance.LevelUnlocked += HandleLevelUnlocked;

            IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
            IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
            IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += HandleInAppPurchuaseStoreKitStarted;

            AdManager.MoreGamesOpen += HandleMoreGamesOpen;

            VideoAdRequest.VideoAdCycleStarted += VideoAdRequestEvent;
            VideoAdRequest.VideoAdCycleCompleted += VideoAdSuccessEvent;
            VideoAdRequest.VideoAdCycleCanceled += VideoAdCanceledEvent;
            VideoAdRequest.VideoAdCycleFailed += VideoAdFailedEvent;

            AMPWFHandler.VideoCalled += AMPWFVideoAdRequestEvent;
            AMPWFHandler.VideoSuccess += AMPWFVideoAdSuccessEvent;
            AMPWFHandler.VideoCancelled += AMPWFVideoAdCanceledEvent;
            AMPWFHandler.VideoFailed += AMPWFVideoAdFailedEvent;

            Settings.GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;

            SocialAgent.OpeningSharePanel += HandleOpeningSharePanel;
            SocialAgent.OpeningRateThisApp += HandleOpeningRateThisApp;

            // Lets HandleLoadSceneStarted close the current level record before the scene changes.
            UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;

            // The multiplayer manager's Stats_ events feed the upgrade and better-car handlers at
            // the end of the class.
            PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Stats_UpgradePropositionShown += HandleMultiplayer_UpgradePopupShown;
            PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Stats_UpgradePropositionPressed += HandleMultiplayer_UpgradePopupPressed;
            PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Stats_GetBetterCarPopup_Shown += HandleMultiplayer_GetBetterCarPopup_Shown;
            PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Stats_GetBetterCarPopup_GetForCoinsPressed += HandleMultiplayer_GetBetterCarPopup_GetForCoinsPressed;
            PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Stats_GetBetterCarPopup_GetForVideoAdPressed += HandleMultiplayer_GetBetterCarPopup_GetForVideoAdPressed;

        }

        /// <summary>
        /// Runs as a scene load begins, while the game scene is still current, so GameManager state
        /// and level index still describe the level being left. Tutorials are not tracked.
        /// </summary>
        private void HandleLoadSceneStarted(string sceneName)
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && Settings.GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
            {
                // Leaving for the menu counts as success only from the end screen after a
                // successful result; any other state, such as quitting mid-run, is sent as the
                // fail event.
                if (sceneName == UnitySceneManager.MenuSceneName)
                {
                    if (GameManager.Instance.GameState == GameState.EndGameScreen && GameManager.Instance.GameResult == GameResult.Succeeded)
                    {
                        // LevelIndex is zero-based, so index 4 is sent as LevelNumber 5.
                        LogEvent(ActivityEvent.BACK_TO_MAIN_MENU_SUCCESS_LEVEL, new Dictionary<string, string>() { { "LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString() } });
                    }
                    else
                    {
                        LogEvent(ActivityEvent.BACK_TO_MAIN_MENU_FAIL_LEVEL, new Dictionary<string, string>() { { "LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString() } });
                    }
                }
                // An unfinished tracked level is reported as skipped with its tries, so a restart
                // count of 2 gives TriesCount 3, followed by the quarter where the player stopped.
                if (currentLevelData != null && Settings.GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
                {
                    if (!currentLevelData.wasFinished)
                    {
                        LogEvent(ActivityEvent.TRIES_SKIPPED_LEVEL, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }, { "TriesCount", (currentLevelData.restartCounter + 1).ToString() } });
                        LogLevelFailProgress();
                    }
                    // Cleared so the next HandleLevelLoaded starts a fresh record instead of
                    // comparing against this level.
                    currentLevelData = null;
                }
            }
        }

        /// <summary>
        /// Both helpers are called, and each checks the scene itself; the menu scene and game scene
        /// checks exclude each other, so at most one event is sent.
        /// </summary>
        private void HandleOpeningRateThisApp()
        {
            MainMenuActivity(ActivityEvent.MAIN_MENU_RATE_ME);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RATE_ME_LEVEL);
        }

        private void HandleOpeningSharePanel()
        {
            MainMenuActivity(ActivityEvent.MAIN_MENU_SHARE);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_SHARE_LEVEL);
        }

        /// <summary>
        /// Sends the event only while the menu scene is current.
        /// </summary>
        private void MainMenuActivity(ActivityEvent eventNameMainMenu)
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                LogEvent(eventNameMainMenu);
            }
        }

        /// <summary>
        /// Sends the event with the one-based level index only when the game scene is current and
        /// the end game menu is the current window.
        /// </summary>
        private void EndScreenActivityWithLevel(ActivityEvent eventNameEndScreen)
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == endGameMenuName)
            {
                if (GameManager.Instance != null)
                {
                    LogEvent(eventNameEndScreen, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() } });
                }
            }
        }

        /// <summary>
        /// The branches treat CurrentMenu as the window the user came from when menuWindow opens.
        /// </summary>
        private void HandleMenuOpen(MenuWindow menuWindow)
        {
            // Opening the unlock window is logged by where it came from: from the level list as a
            // free unlock, from the end game menu as a next level request, each with the window's
            // LevelID.
            if (MenuManager.Instance.CurrentMenu != null && UnlockLevel.Instance != null && menuWindow.name == UnlockLevel.Instance.menuName)
            {
                if (MenuManager.Instance.CurrentMenu.name == levelsMenuName)
                {
                    LogEvent(ActivityEvent.UNLOCK_FOR_FREE_LEVEL, new Dictionary<string, string>() { { "LevelID", UnlockLevel.Instance.LevelID.ToString() } });
                }
                else if (MenuManager.Instance.CurrentMenu.name == endGameMenuName)
                {
                    LogEvent(ActivityEvent.END_SCREEN_NEXT_LEVEL, new Dictionary<string, string>() { { "LevelID", UnlockLevel.Instance.LevelID.ToString() } });
                }
            }
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                if (menuWindow.name == settingsMenuName)
                {
                    LogEvent(ActivityEvent.MAIN_MENU_OPTIONS);
                }
                else if (menuWindow.name == storeMenuName)
                {
                    LogEvent(ActivityEvent.MAIN_MENU_STORE);
                }
            }
            else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && menuWindow.name == storeMenuName && MenuManager.Instance.WindowsCycle.Count > 0 && MenuManager.Instance.WindowsCycle[MenuManager.Instance.WindowsCycle.Count - 1].name == endGameMenuName)
            {
                LogEvent(ActivityEvent.END_SCREEN_STORE_LEVEL, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() } });
            }
        }

        private void HandleGameModeChanged(GameMode gameMode)
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                // Logged when one window is in the cycle and fully open, or when two are in the
                // cycle and the current one is still opening; other window states are ignored.
                if (MenuManager.Instance.WindowsInCycle == 1 && (MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Open) || MenuManager.Instance.WindowsInCycle == 2 && (MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Opening))
                {
                    // The name is PLAY_BUTTON, an underscore, then the mode name in upper case.
                    LogEvent(ActivityEvent.PLAY_BUTTON + "_" + gameMode.ToString().ToUpper());
                    // A remote pref flags that a first choice was already logged; while it reads 0
                    // the first-launch event is sent and the pref is then set to 1.
                    if (RemotePrefsAgent.GetInt(PrefNamesInt.FirstModeSelectLogged.ToString()) == 0)
                    {
                        LogEvent(ActivityEvent.PLAY_BUTTON_FIRST_LAUNCH + "_" + gameMode.ToString().ToUpper());
                        RemotePrefsAgent.SetInt(PrefNamesInt.FirstModeSelectLogged.ToString(), 1);
                    }
                }
            }
        }

        /// <summary>
        /// The four VideoAdRequest handlers build their names as prefix, underscore and variant,
        /// with the menu context as parameters.
        /// </summary>
        private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_FAIL + "_" + videoAdVariant.ToString(), CreateEventMenuContext());
        }

        private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_CANCEL + "_" + videoAdVariant.ToString(), CreateEventMenuContext());
        }

        private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_SUCCESS + "_" + videoAdVariant.ToString(), CreateEventMenuContext());
        }

        private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_REQUESTED + "_" + videoAdVariant.ToString(), CreateEventMenuContext());
            // A request of the CRASH variant is also logged as VIDEO_AD_CONTINUE with the level
            // parameters, provided a GameManager exists.
            if (videoAdVariant == VideoAdRequest.VideoAdVariant.CRASH)
            {
                if (GameManager.Instance != null)
                {
                    LogEvent(ActivityEvent.VIDEO_AD_CONTINUE, levelData);
                }
            }
        }
        /// <summary>
        /// AMPWFHandler events give the variant as a string, appended the same way as the enum
        /// variants above, so both sources share one family of event names.
        /// </summary>
        private void AMPWFVideoAdRequestEvent(string variant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_REQUESTED + "_" + variant, CreateEventMenuContext());
        }
        private void AMPWFVideoAdSuccessEvent(string variant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_SUCCESS + "_" + variant, CreateEventMenuContext());
        }
        private void AMPWFVideoAdCanceledEvent(string variant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_CANCEL + "_" + variant, CreateEventMenuContext());
        }
        private void AMPWFVideoAdFailedEvent(string variant)
        {
            LogEvent(ActivityEvent.VIDEO_AD_FAIL + "_" + variant, CreateEventMenuContext());
        }

        /// <summary>
        /// The menu name is sent as an empty string when no window is current.
        /// </summary>
        private void HandleMoreGamesOpen()
        {
            MenuWindow menuWindow = MenuManager.Instance.CurrentMenu;
            string menuWindowName = string.Empty;
            if (menuWindow != null)
            {
                menuWindowName = menuWindow.name;
            }
            LogEvent(ActivityEvent.MORE_GAMES, new Dictionary<string, string>() { { "menu", menuWindowName } });
            // MORE_GAMES is always sent with the menu name. On the end screen
            // END_SCREEN_MORE_GAMES_LEVEL is sent too, with the level number.
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_MORE_GAMES_LEVEL);
        }

        /// <summary>
        /// The StoreKit start is logged as PURCHASE_STARTED, while InAppPurchuaseStarted below is
        /// logged as STORE_POPUP_OPENED; each name ends with an underscore and the purchase name.
        /// </summary>
        private void HandleInAppPurchuaseStoreKitStarted(string iapName)
        {
            LogEvent(ActivityEvent.PURCHASE_STARTED.ToString() + "_" + iapName, CreateEventMenuContext());
        }

        private void HandleInAppPurchuaseStarted(string iapName)
        {
            LogEvent(ActivityEvent.STORE_POPUP_OPENED.ToString() + "_" + iapName, CreateEventMenuContext());
        }

        private void HandleInAppPurchuaseSuccess(string iapName)
        {
            LogEvent(ActivityEvent.PURCHASE_FINISHED.ToString() + "_" + iapName, CreateEventMenuContext());
        }

        /// <summary>
        /// Describes where the user is as scene name plus window. For a scene Game, menu Shop and
        /// popup Info the value is Game_Shop_Popup_Info; with neither menu nor popup it is
        /// Game_NONE. Removing _Low makes scene names with that suffix share one value.
        /// </summary>
        private Dictionary<string, string> CreateEventMenuContext()
        {
            Dictionary<string, string> menuContext = new Dictionary<string, string>();
            string menuName = string.Empty;
            if (MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentPopupMenu != null)
            {
                menuName = MenuManager.Instance.CurrentMenu.name + "_Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            }
            else if (MenuManager.Instance.CurrentMenu != null)
            {
                menuName = MenuManager.Instance.CurrentMenu.name;
            }
            else if (MenuManager.Instance.CurrentPopupMenu != null)
            {
                menuName = "Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            }
            else
            {
                menuName = "NONE";
            }
            menuContext["MenuWindow"] = UnitySceneManager.CurrentSceneName.Replace("_Low", string.Empty) + "_" + menuName;
            return menuContext;
        }

        /// <summary>
        /// The unlock event's own arguments are not used; the current menu decides which event is
        /// sent, and the parameters are the shared levelData of the last game initialised.
        /// </summary>
        private void HandleLevelUnlocked(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex)
        {
            MenuWindow currentMenu = MenuManager.Instance.CurrentMenu;
            if (currentMenu != null)
            {
                if (currentMenu.name == levelsMenuName)
                {
                    LogEvent(ActivityEvent.VIDEO_AD_UNLOCK, levelData);
                }
                else if (currentMenu.name == endGameMenuName)
                {
                    LogEvent(ActivityEvent.VIDEO_AD_SKIP_LEVEL, levelData);
                }
            }
        }

        /// <summary>
        /// Only a cycle that starts while the game is in CheckingContinue counts as a crash video.
        /// </summary>
        private void HandleVideoAdCycleStarted(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            if (GameManager.Instance != null && GameManager.Instance.GameState == GameState.CheckingContinue)
            {
                LogEvent(ActivityEvent.VIDEO_AD_CRASH, levelData);
            }
        }

        /// <summary>
        /// Opening the game mode window while the game scene is current is logged as a restart
        /// through mode selection.
        /// </summary>
        private void HandleMenuOpened(MenuWindow menuWindow)
        {
            if (menuWindow.name == gameModeMenuName && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                LogEvent(ActivityEvent.RESTART_GAME_MODE_OPENED, levelData);
            }
        }

        /// <summary>
        /// Runs for each GameManager instance: it builds levelData from the current level settings,
        /// then subscribes to that instance's events and to the recorder's state changes.
        /// </summary>
        private void HandleGameManagerInstanceInit()
        {
            // Counts the levels of every mode ordered before the current one, so a level number
            // can run on across modes; a mode with no level list adds nothing.
            GameMode[] orderedModes = GameConfigDataManager.Instance.Config.GameModeOrder;
            int levelCountInPreviousModes = 0;
            for (int i = 0; i < orderedModes.Length; i++)
            {
                if (orderedModes[i] == Settings.GameSettings.Instance.levelSettings.GameMode)
                    break;
                string[] levelList = LevelDataManager.Instance.GetLevelList(orderedModes[i]);
                if (levelList != null)
                    levelCountInPreviousModes += levelList.Length;
            }
            // A name like level5, with 20 levels in earlier modes, gives Level 25. Replace removes
            // every occurrence of lower-case level, and when the rest is not an integer the full
            // level name is sent.
            string tempLevelName = Settings.GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty);
            int tmpLevelNumber;
            if (int.TryParse(tempLevelName, out tmpLevelNumber))
            {
                tempLevelName = (levelCountInPreviousModes + tmpLevelNumber).ToString();
            }
            else
            {
                tempLevelName = Settings.GameSettings.Instance.levelSettings.LevelName;
            }
            // GameplayType gets an underscore and the challenge type only for
            // SinglePlayerChallenge.
            levelData = new Dictionary<string, string>() {
            { "GameMode", Settings.GameSettings.Instance.levelSettings.GameMode.ToString() },
            { "GameDifficulty", Settings.GameSettings.Instance.levelSettings.GameDifficulty.ToString() },
            { "Vehicle", Settings.GameSettings.Instance.levelSettings.VehicleType.ToString() },
            { "Level", tempLevelName }
            ,{"GameMode_Level", Settings.GameSettings.Instance.levelSettings.GameMode.ToString() + "_" + Settings.GameSettings.Instance.levelSettings.LevelName},
            {"GameplayType",Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.SinglePlayerChallenge ? Settings.GameSettings.Instance.levelSettings.GameplayType.ToString()+"_"+Settings.GameSettings.Instance.levelSettings.SinglePlayerChallengeType : Settings.GameSettings.Instance.levelSettings.GameplayType.ToString()}
            };
            // Subscriptions are made on the instance that just initialised.
            GameManager.Instance.GameStarted += HandleGameStarted;
            GameManager.Instance.GameFinished += HandleGameFinished;
            GameManager.Instance.GameRestart += HandleGameRestart;
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            GameStateRecorder.Instance.StateChanged += HandleRecorderStateChanged;
        }

        /// <summary>
        /// Each switch into Rewinding adds one rewind to the current record, if there is one.
        /// </summary>
        private void HandleRecorderStateChanged(GameStateRecorder.RecorderState recordingState)
        {
            if (recordingState == GameStateRecorder.RecorderState.Rewinding)
            {
                if (currentLevelData != null)
                {
                    currentLevelData.rewindCounter++;
                }
            }
        }

        /// <summary>
        /// Reloading the same level and mode keeps the existing record, so restart and rewind
        /// counts carry across reloads. During a tutorial an existing record is never replaced.
        /// </summary>
        private void HandleLevelLoaded()
        {
            if (currentLevelData != null)
            {
                Debug.Log("Curr lvl Data = " + currentLevelData.levelName + ", " + currentLevelData.gameMode);
                // Loading a different level or mode while the previous one was tracked counts as
                // leaving it. The old level, if unfinished, is reported as skipped before a new
                // record replaces it.
                if ((Settings.GameSettings.Instance.levelSettings.LevelName != currentLevelData.levelName || Settings.GameSettings.Instance.levelSettings.GameMode != currentLevelData.gameMode) && Settings.GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
                {
                    if (!currentLevelData.wasFinished)
                    {
                        // The level index comes from the stored name's position in its mode's
                        // level list, because the settings already name the new level; a name
                        // missing from the list gives IndexOf -1 and so 0.
                        LogEvent(ActivityEvent.TRIES_SKIPPED_LEVEL, new Dictionary<string, string>() { { "LevelIndex", (System.Array.IndexOf(LevelDataManager.Instance.GetLevelList(currentLevelData.gameMode), currentLevelData.levelName) + 1).ToString() }, { "triesCount", (currentLevelData.restartCounter + 1).ToString() } });
                        LogLevelFailProgress();
                    }
                }
                else
                {
                    return;
                }
            }

            // New active level
            currentLevelData = new CurrentLevelData();
            currentLevelData.levelName = Settings.GameSettings.Instance.levelSettings.LevelName;
            currentLevelData.gameMode = Settings.GameSettings.Instance.levelSettings.GameMode;
            // A level that already has stars starts as finished, so only first completions report
            // tries and rewinds.
            currentLevelData.wasFinished = GameManager.Instance.CurrentScoreData.StarCount > 0;
        }

        /// <summary>
        /// Each restart is logged, sends the retry event when made from the end game menu, and adds
        /// one to restartCounter.
        /// </summary>
        private void HandleGameRestart()
        {
            LogEvent(ActivityEvent.RESTARTED, levelData);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RETRY_LEVEL);
            if (currentLevelData != null)
            {
                currentLevelData.restartCounter++;
            }
        }

        private void HandleGameStarted()
        {
            LogEvent(ActivityEvent.STARTED, levelData);
        }
        private void HandleGameFinished()
        {
            if (GameManager.Instance.GameResult == GameResult.Failed)
            {
                LogEvent(ActivityEvent.CRASHED, levelData);
                // Fail progress follows CRASHED and uses the waypoint reached when the run failed.
                LogLevelFailProgress();
            }
            else
            {
                LogEvent(ActivityEvent.FINISHED, levelData);
            }
            if (currentLevelData != null)
            {
                // Tries and rewinds are sent only for the first success on a level that had no
                // stars and is not a tutorial; marking it finished stops a later skipped event.
                // triesCount is the restart count, so a win without restarts sends 0.
                if (!currentLevelData.wasFinished && GameManager.Instance.GameResult == GameResult.Succeeded && (Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.Tutorial) == false)
                {
                    LogEvent(ActivityEvent.TRIES_FINISHED_LEVEL, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }, { "triesCount", currentLevelData.restartCounter.ToString() } });
                    LogEvent(ActivityEvent.REWINDS_USED_LEVEL, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }, { "rewindCount", currentLevelData.rewindCounter.ToString() } });
                    currentLevelData.wasFinished = true;
                }
            }
        }

        /// <summary>
        /// Places the active waypoint in quarters: index 3 of 10 waypoints gives 0.3, the second
        /// quarter; indexes up to exactly 0.25 of the count give the first. Nothing is sent without
        /// a WaypointManager or with zero waypoints, which also avoids dividing by zero.
        /// </summary>
        private void LogLevelFailProgress()
        {
            if (WaypointManager.Instance != null && WaypointManager.Instance.Count > 0)
            {
                float progress = (float)WaypointManager.Instance.ActiveWaypointIndex / WaypointManager.Instance.Count;
                ActivityEvent progressEvent;
                if (progress <= 0.25f)
                {
                    progressEvent = ActivityEvent.FAILED_IN_FIRST_QUARTER_LEVEL;
                }
                else if (progress <= 0.5f)
                {
                    progressEvent = ActivityEvent.FAILED_IN_SECOND_QUARTER_LEVEL;
                }
                else if (progress <= 0.75f)
                {
                    progressEvent = ActivityEvent.FAILED_IN_THIRD_QUARTER_LEVEL;
                }
                else
                {
                    progressEvent = ActivityEvent.FAILED_IN_FOURTH_QUARTER_LEVEL;
                }
                LogEvent(progressEvent, new Dictionary<string, string>() { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() } });
            }
        }

        /// <summary>
        /// All four overloads end in PluginManager.LogEvent; the enum forms send the member name.
        /// </summary>
        private void LogEvent(ActivityEvent activityEvent)
        {
            LogEvent(activityEvent.ToString());
        }

        private void LogEvent(string activityEventName)
        {
            PluginManager.LogEvent(activityEventName);
        }

        private void LogEvent(ActivityEvent activityEvent, Dictionary<string, string> parameters)
        {
            LogEvent(activityEvent.ToString(), parameters);
        }

        private void LogEvent(string activityEvent, Dictionary<string, string> parameters)
        {
            PluginManager.LogEvent(activityEvent, parameters);
        }

        /// <summary>
        /// Upgrade popup events carry levelData, the parameters of the last game initialised.
        /// </summary>
        void HandleMultiplayer_UpgradePopupShown()
        {
            LogEvent(ActivityEvent.UPGRADE_PROPOSITION_SHOWN, levelData);
        }

        void HandleMultiplayer_UpgradePopupPressed()
        {
            LogEvent(ActivityEvent.UPGRADE_PROPOSITION_ACCEPTED, levelData);
        }

        /// <summary>
        /// Only the first car name is sent, as CurrentVehicle; car2 is not logged.
        /// </summary>
        void HandleMultiplayer_GetBetterCarPopup_Shown(string car1, string car2)
        {
            LogGetBetterCarPopupEvent(ActivityEvent.GET_BETTER_CAR_SHOWN, car1);
        }

        void HandleMultiplayer_GetBetterCarPopup_GetForCoinsPressed(string car)
        {
            // A choice to pay with coins is logged under the IAP accepted event.
            LogGetBetterCarPopupEvent(ActivityEvent.GET_BETTER_CAR_ACCEPTED_IAP, car);
        }

        void HandleMultiplayer_GetBetterCarPopup_GetForVideoAdPressed(string car)
        {
            LogGetBetterCarPopupEvent(ActivityEvent.GET_BETTER_CAR_ACCEPTED_VIDEO, car);
        }

        void LogGetBetterCarPopupEvent(ActivityEvent activityEvent, string car)
        {
            LogEvent(activityEvent, new Dictionary<string, string>() { { "CurrentVehicle", car } });
        }
    }
}
