/*
 * Connects the parking game to an asynchronous multiplayer framework reached through AMPWFHandler.
 * One private instance subscribes to scene-loading events and to the framework's callbacks in its
 * constructor. Init then starts the framework with PlayChallenge and BackFromBattleScreen as
 * callbacks, plus a snapshot of the player's avatars. When the framework asks for a match, the
 * level, mode and vehicle are written into GameSettings, ghost recording and playback are set up
 * once GameManager exists, and the game scene is loaded. At game end a time-based score is
 * reported with the serialized ghost, or a single-player result is built and coins are paid. Other
 * callbacks move coins, unlock or upgrade cars, and re-raise static events for outside listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValvitixGhost;
using AMPWF;
using Garage;
using IAP;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

namespace PluginAgents.ValvitixAsyncMultiplayer
{
    /// <summary>
    /// Static members forward to the single instance. The framework handlers are instance methods
    /// bound through that instance's subscriptions, and the constructor never removes them; only
    /// the scene-finished handler is swapped around the upgrade flow.
    /// </summary>
    public class ValvitixAsyncMultiplayerManager
    {
        /// <summary>
        /// Built by the static field initializer, so the constructor's subscriptions are in place
        /// no later than the first use of instance, for example by Init.
        /// </summary>
        private static readonly ValvitixAsyncMultiplayerManager instance = new ValvitixAsyncMultiplayerManager();
        /// <summary>
        /// Set by PlayChallenge from the opponent's primary data. HandleVehicleLoaded reads it to
        /// load the opponent ghost, and it keeps the last challenge until the next one replaces it.
        /// </summary>
        private MultiplayerData lastMatchData;
        /// <summary>
        /// Coin prize for beating the current single-player tier. HandleGameStarted resets and
        /// computes it at each game start, and ReportSinglePlayerScore pays it only on a strict
        /// win.
        /// </summary>
        private int singlePlayerReward;
        /// <summary>
        /// Count of disable calls minus enable calls from the framework. It appears only in log
        /// output.
        /// </summary>
        private int touchCounter;

        /// <summary>
        /// Raised after every framework reward callback, including ones whose amount added no
        /// coins.
        /// </summary>
        public static event Action RewardFromAMPWF;

        private static void OnRewardFromAMPWF()
        {
            if (RewardFromAMPWF != null) RewardFromAMPWF();
        }

        private static System.Action bms;

        /// <summary>
        /// Re-raised when AMPWFHandler reports that it has finished initializing.
        /// </summary>
        public static event Action MultiplayerInitializedEvent;

        private void OnMultiplayerInitialized()
        {
            if (MultiplayerInitializedEvent != null) MultiplayerInitializedEvent();
        }

        /// <summary>
        /// Comes straight from the framework. Start and availability checks below use this value.
        /// </summary>
        public static bool IsInitialized
        {
            get { return AMPWFHandler.IsInitialized(); }
        }

        /// <summary>
        /// Starts the framework. The constructor has already subscribed every handler by this
        /// point, so events raised during startup reach them.
        /// </summary>
        public static void Init()
        {
            instance.init();
        }

        /// <summary>
        /// Runs once, for the static instance. Each framework event gets exactly one handler here,
        /// because the instance is created only once.
        /// </summary>
        private ValvitixAsyncMultiplayerManager()
        {
            // The scene hooks attach gameplay listeners after the game scene loads and detach them
            // before the next load.
            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
            UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;

            AMPWFHandler.AMPWFInitializedEvent += HandleAMPWFInitializedEvent;

            AMPWFHandler.EnableTouchesInGame += HandleEnableTouchesInGame;
            AMPWFHandler.DisableTouchesInGame += HandleDisableTouchesInGame;

            AMPWFHandler.BackToMapScreenEvent += HandleBackToMapScreenEvent;

            AMPWFHandler.GoldSingleChallengerEvent += HandleGoldSingleChallenger;
            AMPWFHandler.SilverSingleChallengerEvent += HandleSilverSingleChallenger;
            AMPWFHandler.BronzeSingleChallengerEvent += HandleBronzeSingleChallenger;

            AMPWFHandler.CanTakeCoinsEvent += HandleCanTakeCoins;

            AMPWFHandler.SingleResultScreenContinueButtonEvent += HandleSingleResultScreenContinueButtonEvent;
            AMPWFHandler.SingleResultScreenRetryButtonEvent += HandleSingleResultScreenRetryButtonEvent;

            AMPWFHandler.CarBoughtEvent += HandleCarBoughtEvent;

            AMPWFHandler.CarUpgradedEvent += HandleCarUpgradeEvent;

            AMPWFHandler.IsCategoryUnlockedEvent += HandleIsCategoryUnlockedEvent;

            AMPWFHandler.RewardEvent += HandleRewardEvent;

            AMPWFHandler.ChooseAvatarBackButtonPressed += HandleAvatarBackButtonPressed;

            AMPWFHandler.GetChallengeTimeToBeat += HandleGetChallengeTimeToBeatEventHandler;

            AMPWFHandler.UpgradePopupShown += HandleUpgradePropositionShown;
            AMPWFHandler.UpgradeButtonPressed += HandleUpgradePropositionPressed;

            AMPWFHandler.ChooseAvatarUpgradeForCoinsPressed += HandleChooseAvatarUpgradeForCoinsPressed;
            AMPWFHandler.ChooseAvatarUpgradeForAdPressed += HandleChooseAvatarUpgradeForAdPressed;
            AMPWFHandler.ChooseAvatarBuyForCoinsPressed += HandleChooseAvatarBuyForCoinsPressed;
            AMPWFHandler.ChooseAvatarRentForAdPressed += HandleChooseAvatarRentForAdPressed;

            AMPWFHandler.UpgradePopupRentForAdPressed += HandleUpgradePopupRentForAdPressed;
            AMPWFHandler.UpgradePopupBuyForCoinsPressed += HandleUpgradePopupBuyForCoinsPressed;

            AMPWFHandler.RentPopupShown += HandleRentPopupShownEventHandler;

            AMPWFHandler.AvatarBuyEvent += HandleAvatarBuyEvent;
            AMPWFHandler.AvatarUpgradeEvent += HandleAvatarUpgradeEvent;

            // Both ranking outcomes lead to OnRankingReset and differ only in the flag passed.
            AMPWFHandler.RewardReceived += HandleRankingRewardReceived;
            AMPWFHandler.NoRewardReceived += HandleRankingNoRewardReceived;
        }

        /// <summary>
        /// The avatar list is a snapshot taken here, so purchases or upgrades made after this call
        /// are not part of what is passed.
        /// </summary>
        protected void init()
        {
            AMPWFHandler.StartAMPWFManager(PlayChallenge, BackFromBattleScreen, GetCurrentAvatarInfo());
        }

        // ASYNC MULTIWPLAYER SCORE REPORT

        protected void reportAsyncMultiplayerScore(GameResult result, bool ragequit = false)
        {
            // Score is the reciprocal of the finishing time, so a faster run scores higher. The
            // time is rounded to two decimals first: elapsed 41.237 plus penalty 5 gives 46.237,
            // which becomes 46.24, and the score is about 0.02163. Failed runs score 0; a rage
            // quit sends null text and other failures send "Unfinished".
            float score;
            string scoreText;

            // Any result other than Failed counts as a finished run, not only Success.
            if (result != GameResult.Failed)
            {
                float time = (float)Math.Round(GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime, 2);
                score = 1.0f / time;
                scoreText = TextUtils.TimeFormater(time);
            }
            else
            {
                if (ragequit)
                {
                    score = 0;
                    scoreText = null;
                }
                else
                {
                    score = 0;
                    scoreText = "Unfinished";
                }
            }

            // The primary data lets the receiving side rebuild the match. PlayChallenge parses it
            // back, and HandleVehicleLoaded uses enemyVehicle, which is the reporter's own
            // vehicle, to spawn the ghost.
            MultiplayerData primaryAMPWFData = new MultiplayerData
            {
                levelName = GameSettings.Instance.levelSettings.LevelName,
                gameMode = GameSettings.Instance.levelSettings.GameMode,
                enemyVehicle = GameSettings.Instance.levelSettings.VehicleType,
                randomSeed = UnityEngine.Random.seed
            };

            // The ghost recording becomes the secondary data. It stays null when there is no
            // GhostManager or no recording, and the score is still reported without it.
            byte[] ghostData = null;
            if (GhostManager.Instance != null)
            {
                GhostRecordsTable ghost = GhostManager.Instance.GetRecordedGhost();
                if (ghost != null)
                {
                    ghostData = Serializer.Serialize(ghost);
                }
            }

            Debug.Log(">>> REPORTING SCORE WITH PRIMARY DATA: " + primaryAMPWFData.GeneratePrimaryData());
            // The size log divides the byte count by 1000 and rounds with Convert.ToInt32, which
            // rounds halves to even. For example, 2500 bytes gives 2.5, which is logged as 2 kB.
            if (ghostData != null && ghostData.Length > 0)
            {
                Debug.Log(">>> REPORTING SCORE WITH SECONDARY DATA: " +
                          Convert.ToInt32(Convert.ToDouble(ghostData.LongLength) / 1000) + "kB");
            }
            else
            {
                Debug.Log(">>> SECONDARY DATA EMPTY");
            }

            // The category is "<GameMode>_<LevelName>", the same form that
            // MultiplayerData.TryParseCategory splits back into mode and level in PlayChallenge
            // and the single-player handlers.
            reportAsyncMultiplayerScore(score, scoreText,
                GameSettings.Instance.levelSettings.GameMode + "_" +
                GameSettings.Instance.levelSettings.LevelName, primaryAMPWFData.GeneratePrimaryData(), ghostData);
        }

        /// <summary>
        /// Low-level sender behind both report paths. Note that AMPWFHandler.ReportScore takes the
        /// category as its last argument, not its third.
        /// </summary>
        protected void reportAsyncMultiplayerScore(float score, string scoreText, string category,
                                                   string primaryData = null, byte[] secondaryData = null)
        {
            Debug.Log("£££££££££££££ VALVITIX ASYNC MULTI REPORT SCORE " + score);
            AMPWFHandler.ReportScore(score, scoreText, primaryData, secondaryData, category);
        }

        /// <summary>
        /// Runs at game end in SinglePlayerChallenge mode. It maps the stored tier to an opponent
        /// label and reports the run to the framework like an async match. It then compares the
        /// player's time with the ghost's, credits coins on a strict win, and opens the framework's
        /// result screen.
        /// </summary>
        protected void ReportSinglePlayerScore()
        {
            TruckerResult.SinglePlayerOpponent availableOpponent;
            string name;
            // Gold is also used for any tier value not listed.
            switch (GameSettings.Instance.levelSettings.SinglePlayerChallengeType)
            {
                case SinglePlayerChallangeType.Bronze:
                    availableOpponent = TruckerResult.SinglePlayerOpponent.Bronze;
                    name = "Bronze Challenge";
                    break;
                case SinglePlayerChallangeType.Silver:
                    availableOpponent = TruckerResult.SinglePlayerOpponent.Silver;
                    name = "Silver Challenge";
                    break;
                case SinglePlayerChallangeType.Gold:
                default:
                    name = "Gold Challenge";
                    availableOpponent = TruckerResult.SinglePlayerOpponent.Gold;
                    break;
            }

            reportAsyncMultiplayerScore(GameManager.Instance.GameResult);

            // Only a Success contributes a time; otherwise it stays 0. A Failed result is settled
            // as a loss before any times are compared.
            float playerTime = 0;
            if (GameManager.Instance.GameResult == GameResult.Success)
            {
                playerTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
            }

            // Fallback opponent time, used when there is no ghost car or its total time is 0.
            float oponentTime = 3599.99f;

            if (GhostManager.Instance != null && GhostManager.Instance.ghostCar != null &&
                GhostManager.Instance.ghostCar.GetGhostTotalTime() != 0)
            {
                oponentTime = GhostManager.Instance.ghostCar.GetGhostTotalTime();
            }

            // Built with placeholder type and opponent values, which are overwritten below. The
            // type ends up as SinglePlayer and the opponent as the chosen tier.
            TruckerResult truckerResult = new TruckerResult(TruckerResult.ResultType.Multiplayer,
                                                            TruckerResult.SinglePlayerOpponent.Bronze, string.Empty,
                                                            string.Empty, string.Empty, string.Empty);

            truckerResult.awesomeness = "0";
            truckerResult.bonus = "0";
            truckerResult.category = GameSettings.Instance.levelSettings.GameMode + "_" +
                                     GameSettings.Instance.levelSettings.LevelName;
            truckerResult.missionName = GameSettings.Instance.levelSettings.LevelName;
            truckerResult.opponent = availableOpponent;
            truckerResult.opponentName = name;
            truckerResult.opponentResult = TextUtils.TimeFormater(oponentTime);
            if (GameManager.Instance.GameResult == GameResult.Success)
            {
                truckerResult.playerResult = TextUtils.TimeFormater(playerTime);
            }
            else
            {
                truckerResult.playerResult = "Unspecified";
            }

            truckerResult.reward = "0";
            truckerResult.type = TruckerResult.ResultType.SinglePlayer;

            // With a player time of 40.5 against a ghost time of 42.0, the player wins and is
            // paid. Equal times give Draw with a reward of "0". A slower time or a Failed result
            // gives Opponent.
            if (GameManager.Instance.GameResult == GameResult.Failed || playerTime > oponentTime)
            {
                truckerResult.roundWinner = Result.Winner.Opponent;
            }
            else if (playerTime < oponentTime)
            {
                truckerResult.reward = singlePlayerReward.ToString();
                // Coins are added to the store balance directly, before the result screen shows
                // the reward.
                IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount + singlePlayerReward);
                truckerResult.roundWinner = Result.Winner.Player;
            }
            else
            {
                truckerResult.roundWinner = Result.Winner.Draw;
            }

            AMPWFHandler.ShowSinglePlayerResultScreen(truckerResult);
        }

        // ASYNC MULTIPLAYER START

        public static void StartMultiplayerGame()
        {
            instance.startMultiplayerGame();
        }

        /// <summary>
        /// Does nothing until the framework is initialized. Otherwise it hides the ad banner and
        /// then opens the multiplayer screen.
        /// </summary>
        protected void startMultiplayerGame()
        {
            Debug.Log("£££££££££££££ ASYNC MULTI START GAME");
            if (IsInitialized)
            {
                AdManager.HideBanner();
                AMPWFHandler.ShowMultiplayerScreen();
            }
        }

        // ASYNC MULTIPLAYER IS AVAILABLE

        public static bool IsMultiplayerAvailable()
        {
            return instance.isMultiplayerAvailable();
        }

        /// <summary>
        /// Availability equals initialization; no other condition is checked.
        /// </summary>
        protected bool isMultiplayerAvailable()
        {
            return IsInitialized;
        }

        // UNITY LISTENERS

        private void HandleLoadSceneFinished(string sceneName)
        {
            Debug.Log(">>> MULTIPLAYER SCENE LOADING FINISHED " + sceneName);
            // On entering the game scene, the finish handler is attached to the end animation's
            // completion when one exists, otherwise to GameFinished, so reporting waits for the
            // animation. Framework windows are also hidden. HandleLoadSceneStarted detaches these
            // listeners again for async and challenge gameplay types.
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                if (GameManager.Instance.EndGameAnimation != null)
                {
                    GameManager.Instance.EndGameAnimation.AnimationFinished += HandleGameFinished;
                }
                else
                {
                    GameManager.Instance.GameFinished += HandleGameFinished;
                }

                GameManager.Instance.GameStarted += HandleGameStarted;

                AMPWFSingleton<ScreenControl>.Instance.HideAllWindows();
            }
            else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) &&
                     UnitySceneManager.PreviousSceneEquals(UnitySceneManager.GameSceneName) &&
                     GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
            {
                // Coming back from the game scene to the menu opens the levels map, except after
                // the tutorial.
                MenuManager.Instance.OpenMenu("LevelsMap");
            }
        }

        private void HandleLoadSceneStarted(string sceneName)
        {
            // Loading the menu while a battle is still in the Playing state counts as a rage quit.
            // It is reported as Failed with null score text.
            if (GameManager.Instance != null && GameManager.Instance.GameState == GameState.Playing &&
                AMPWFHandler.isPlayingMultiplayer)
            {
                if (sceneName == UnitySceneManager.MenuSceneName && AMPWFHandler.IsPlayingBattleMode())
                {
                    reportAsyncMultiplayerScore(GameResult.Failed, ragequit: true);
                }
            }

            // Listeners are detached only for these two gameplay types. For other types they stay
            // attached, and this method returns here.
            if (GameSettings.Instance.levelSettings.GameplayType != GameplayType.AsyncMultiplayer &&
                GameSettings.Instance.levelSettings.GameplayType != GameplayType.MultiplayerChallenge)
            {
                return;
            }

            if (GameManager.Instance != null)
            {
                // Both possible finish hooks are removed, since either one may have been attached.
                // Removing a handler that was never added to a standard C# event does nothing.
                // Without these removals, each game-scene load would add another copy.
                GameManager.Instance.GameFinished -= HandleGameFinished;
                if (GameManager.Instance.EndGameAnimation != null)
                {
                    GameManager.Instance.EndGameAnimation.AnimationFinished -= HandleGameFinished;
                }

                GameManager.Instance.GameStarted -= HandleGameStarted;
            }
        }

        /// <summary>
        /// Dispatches on gameplay type: async and challenge modes report a score, the single-player
        /// challenge builds its result screen, and any other type reports nothing.
        /// </summary>
        private void HandleGameFinished()
        {
            Debug.LogWarning("GAME FINISHED IN GAMEPLAY TYPE: " + GameSettings.Instance.levelSettings.GameplayType);
            if (GameSettings.Instance.levelSettings.GameplayType == GameplayType.AsyncMultiplayer ||
                GameSettings.Instance.levelSettings.GameplayType == GameplayType.MultiplayerChallenge)
            {
                reportAsyncMultiplayerScore(GameManager.Instance.GameResult);
            }
            else if (GameSettings.Instance.levelSettings.GameplayType == GameplayType.SinglePlayerChallenge)
            {
                ReportSinglePlayerScore();
            }
        }

        /// <summary>
        /// Computes the prize from the level's "reward" parameter and the stars already earned, so
        /// tiers already cleared pay less. With a reward of 100 and 1 star: gold gets 50, silver
        /// 25, bronze 0. After accumulation, silver is 25 and gold is 75. With 0 stars the tiers
        /// pay 25, 50 and 100; with 3 stars all pay 0.
        /// </summary>
        private void HandleGameStarted()
        {
            singlePlayerReward = 0;
            
            object rewardValue;
            if (GameConfigDataManager.Instance.Config.TryGetCustomParameter(GameSettings.Instance.levelSettings.GameMode,
                                                                            GameSettings.Instance.levelSettings.LevelName,
                                                                            "reward", out rewardValue))
            {
                // The configured value must be a boxed int, because the unboxing cast accepts
                // nothing else.
                int reward = (int)rewardValue;
                int gold = 0, silver = 0, bronze = 0;
                if (GameManager.Instance.CurrentScoreData.StarCount < 3)
                {
                    gold = (int)(0.5f * reward);
                }

                if (GameManager.Instance.CurrentScoreData.StarCount < 2)
                {
                    silver = (int)(0.25f * reward);
                }

                if (GameManager.Instance.CurrentScoreData.StarCount < 1)
                {
                    bronze = (int)(0.25f * reward);
                }

                // Accumulation makes each tier include the shares of the tiers below it, so gold
                // is the sum of all three parts.
                silver += bronze;
                gold += silver;
                
                // A tier not listed leaves the prize at 0.
                switch (GameSettings.Instance.levelSettings.SinglePlayerChallengeType)
                {
                    case SinglePlayerChallangeType.Gold:
                      singlePlayerReward = gold;
                      break;
                    case SinglePlayerChallangeType.Silver:
                      singlePlayerReward = silver;
                      break;
                    case SinglePlayerChallangeType.Bronze:
                      singlePlayerReward = bronze;
                      break;
                }
            }
        }

        // AMPWF LISTENERS

        protected void PlayChallenge(bool isChallenged, string primaryData, byte[] additionalData,
                                     float? score, string opponentName, Sprite profilePicture, string category,
                                     string avatar)
        {
            // Called by the framework to start a challenge or battle. All work runs after the
            // short real-time delay of WaitForAnimationFinishAndExecute. It then parses the match,
            // writes the match settings, arms the ghost setup and loads the game scene. The score,
            // opponent name and picture parameters are only logged here.
            CoroutineHost.HostCoroutine(WaitForAnimationFinishAndExecute(() =>
            {
                Debug.Log(">>>>> PLAY CHALLENGE:  isChallenged = " + isChallenged + ", category = " + category +
                          ", primaryData = " + primaryData + ", additionalData.Length = " +
                          (additionalData == null ? 0 : additionalData.Length) + ", score = " + score +
                          ", opponentName = " + opponentName + ", avatarId = " + avatar);

                // If the primary data is missing or cannot be parsed, only mode and level are
                // recovered from the category. enemyVehicle keeps its default, and a failed
                // category parse leaves mode and level at their defaults after logging an error.
                if (!MultiplayerData.TryParsePrimaryData(primaryData, category, out lastMatchData))
                {
                    lastMatchData = new MultiplayerData();
                    if (!MultiplayerData.TryParseCategory(category, out lastMatchData.gameMode, out lastMatchData.levelName))
                    {
                        Debug.LogError("Category parsing error. Cannot parse '" + category + "' into valid category");
                    }
                }

                // The opponent's ghost bytes are kept even when parsing fell back, so
                // HandleVehicleLoaded can still use them.
                lastMatchData.additionalData = additionalData;

                // Difficulty is forced to Normal, the same difficulty used by the score lookups
                // elsewhere in this class.
                GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
                GameSettings.Instance.levelSettings.GameMode = lastMatchData.gameMode;
                GameSettings.Instance.levelSettings.LevelName = lastMatchData.levelName;

                // The avatar must match a VehicleType member name exactly, since this overload of
                // Enum.IsDefined is case-sensitive. Otherwise the previous vehicle setting stays.
                if (Enum.IsDefined(typeof(VehicleType), avatar))
                {
                    GameSettings.Instance.levelSettings.VehicleType = (VehicleType)Enum.Parse(typeof(VehicleType),
                                                                                               avatar);
                }

                // If GameManager does not exist yet, ghost setup waits for InstanceInit. Removing
                // before adding keeps a single subscription if this runs twice before the scene
                // loads; otherwise setup runs immediately.
                if (GameManager.Instance == null)
                {
                    GameManager.InstanceInit -= HandleInstanceInitChallengeOrBattle;
                    GameManager.InstanceInit += HandleInstanceInitChallengeOrBattle;
                }
                else
                {
                    HandleInstanceInitChallengeOrBattle();
                }
                LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
            }));
        }

        /// <summary>
        /// After the delay, the menu is loaded only if the game is in an end-game state (animation,
        /// screen or story). In any other state, or with no GameManager, nothing happens.
        /// </summary>
        protected void BackFromBattleScreen()
        {
            CoroutineHost.HostCoroutine(WaitForAnimationFinishAndExecute(() =>
            {
                Debug.Log(">>>> AMPWF BackFromBattleScreen");
                if (GameManager.Instance != null)
                {
                    Debug.Log(GameManager.Instance.GameState);
                    if (GameManager.Instance.GameState == GameState.EndGameAnimation ||
                        GameManager.Instance.GameState == GameState.EndGameScreen ||
                        GameManager.Instance.GameState == GameState.EndGameStory)
                    {
                        LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
                    }
                }
            }));
        }

        /// <summary>
        /// Waits 0.35 seconds through Util.WaitForSecondsRealTime and then runs the action. A null
        /// action ends the coroutine at once, without waiting.
        /// </summary>
        protected IEnumerator WaitForAnimationFinishAndExecute(Action action)
        {
            if (action != null)
            {
                yield return CoroutineHost.HostCoroutine(Util.WaitForSecondsRealTime(0.35f));
                action();
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so it runs once per arming. The ghost manager is set to
        /// record the player and play a ghost at start, not save on finish, and not load a bundled
        /// ghost asset, because the opponent ghost comes from additionalData in
        /// HandleVehicleLoaded.
        /// </summary>
        private void HandleInstanceInitChallengeOrBattle()
        {
            GameManager.InstanceInit -= HandleInstanceInitChallengeOrBattle;
            if (GhostManager.Instance != null)
            {
                GhostManager.Instance.recordOnStart = true;
                GhostManager.Instance.playOnStart = true;
                GhostManager.Instance.saveOnGameFinish = false;
                GhostManager.Instance.loadGhostAssetOnStart = false;

                GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
                GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
            }
        }

        /// <summary>
        /// Single-player counterpart of the setup above. The only difference is that the ghost
        /// asset is loaded at start, and the whole setup is skipped in the tutorial.
        /// </summary>
        private void HandleInstanceInitSinglePlayer()
        {
            GameManager.InstanceInit -= HandleInstanceInitSinglePlayer;
            if (GhostManager.Instance != null &&
                GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
            {
                GhostManager.Instance.recordOnStart = true;
                GhostManager.Instance.playOnStart = true;
                GhostManager.Instance.saveOnGameFinish = false;
                GhostManager.Instance.loadGhostAssetOnStart = true;
            }
        }

        /// <summary>
        /// Deserializes the opponent ghost from lastMatchData and loads it with the opponent's
        /// vehicle. The last frame's time is only logged, and is 0 when there are no frames. With
        /// no bytes, or if deserialization yields null, any existing ghost car is destroyed so no
        /// earlier opponent remains in the scene.
        /// </summary>
        private void HandleVehicleLoaded()
        {
            if (lastMatchData.additionalData != null)
            {
                GhostRecordsTable ghost = Serializer.Deserialize<GhostRecordsTable>(lastMatchData.additionalData);
                float time;
                if (ghost != null && ghost.Data != null && ghost.Data.Length > 0)
                {
                    time = ghost.Data[ghost.Data.Length - 1].FrameTime;
                }
                else
                {
                    time = 0;
                }

                Debug.Log("RECEIVED GHOST TIME: " + TextUtils.TimeFormater(time));

                if (ghost != null)
                {
                    GhostManager.Instance.LoadGhost(lastMatchData.enemyVehicle, ghost);
                    return;
                }
            }

            if (GhostManager.Instance.ghostCar != null)
            {
                GhostManager.Instance.DestroyCurrentGhost();
            }
        }

        private void HandleAMPWFInitializedEvent()
        {
            OnMultiplayerInitialized();
        }

        /// <summary>
        /// Used by the framework to block drag input while its UI is shown. Each call sets the
        /// shared flag outright.
        /// </summary>
        private void HandleDisableTouchesInGame()
        {
            touchCounter++;
            DragObserver.BlockTouches = true;
            Debug.Log("AMPWF Block Touches " + touchCounter);
        }

        private void HandleEnableTouchesInGame()
        {
            touchCounter--;
            DragObserver.BlockTouches = false;
            Debug.Log("AMPWF Unblock Touches " + touchCounter);
        }

        /// <summary>
        /// Loads the menu scene. HandleLoadSceneFinished then opens the levels map if the previous
        /// scene was the game scene.
        /// </summary>
        private void HandleBackToMapScreenEvent()
        {
            Debug.Log("HANDLE BACK TO MAP SCREEN EVENT");
            LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
        }

        /// <summary>
        /// The three tier handlers differ only in the tier stored before the shared start.
        /// </summary>
        private void HandleGoldSingleChallenger(string category, string avatar)
        {
            GameSettings.Instance.levelSettings.SinglePlayerChallengeType = SinglePlayerChallangeType.Gold;
            StartSinglePlayerGame(category, avatar);
        }

        private void HandleSilverSingleChallenger(string category, string avatar)
        {
            GameSettings.Instance.levelSettings.SinglePlayerChallengeType = SinglePlayerChallangeType.Silver;
            StartSinglePlayerGame(category, avatar);
        }

        private void HandleBronzeSingleChallenger(string category, string avatar)
        {
            GameSettings.Instance.levelSettings.SinglePlayerChallengeType = SinglePlayerChallangeType.Bronze;
            StartSinglePlayerGame(category, avatar);
        }

        /// <summary>
        /// No delay here, unlike PlayChallenge. A category that fails to parse keeps the previous
        /// mode and level, and an empty or unknown avatar keeps the current vehicle. Ghost setup is
        /// deferred to InstanceInit in the same way as for challenges.
        /// </summary>
        private void StartSinglePlayerGame(string category, string avatar)
        {
            GameSettings.Instance.levelSettings.GameplayType = GameplayType.SinglePlayerChallenge;
            GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
            GameMode gameMode;
            string levelName;
            if (MultiplayerData.TryParseCategory(category, out gameMode, out levelName))
            {
                GameSettings.Instance.levelSettings.GameMode = gameMode;
                GameSettings.Instance.levelSettings.LevelName = levelName;
            }

            if (!string.IsNullOrEmpty(avatar) && Enum.IsDefined(typeof(VehicleType), avatar))
            {
                GameSettings.Instance.levelSettings.VehicleType = (VehicleType)
                    Enum.Parse(typeof(VehicleType), avatar);
            }

            if (GameManager.Instance == null)
            {
                GameManager.InstanceInit -= HandleInstanceInitSinglePlayer;
                GameManager.InstanceInit += HandleInstanceInitSinglePlayer;
            }
            else
            {
                HandleInstanceInitSinglePlayer();
            }
            LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        }

        private void HandleSingleResultScreenContinueButtonEvent()
        {
            LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
        }

        /// <summary>
        /// Retry restarts the level in place, after closing the result and background menus and
        /// showing the loading menu.
        /// </summary>
        private void HandleSingleResultScreenRetryButtonEvent()
        {
            MenuManager.Instance.GoBack();
            MenuManager.Instance.CloseMenu("BackgroundMenu", false);
            MenuManager.Instance.OpenMenu("Loading");
            GameManager.Instance.RestartLevel();
        }

        /// <summary>
        /// Returns true only when the balance covers the amount, and deducts it. Otherwise it
        /// starts a purchase of the smallest currency pack that covers the amount and returns false
        /// whatever that purchase does. For example, a balance of 120 against an amount of 150
        /// returns false and offers a pack.
        /// </summary>
        private bool HandleCanTakeCoins(int amount)
        {
            if (StoreManager.Instance.CurrencyCount >= amount)
            {
                StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount - amount);
                return true;
            }

            StoreManager.Instance.TryPurchuase(StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(amount), true);
            return false;
        }

        /// <summary>
        /// Unknown avatar names and vehicles without an entry in vehiclesToIAPsMap are ignored.
        /// Otherwise the vehicle's in-app item is unlocked without a purchase.
        /// </summary>
        private void HandleCarBoughtEvent(string avatar)
        {
            if (Enum.IsDefined(typeof(VehicleType), avatar))
            {
                VehicleType type = (VehicleType)Enum.Parse(typeof(VehicleType), avatar);
                IAPItemID iapItemId;
                if (IAPStoreData.vehiclesToIAPsMap.TryGetValue(type, out iapItemId))
                {
                    StoreManager.Instance.ForceUnlockIAP(iapItemId.ToString());
                }
            }
        }

        /// <summary>
        /// If GarageUpgrades.UpgradeVehicle returns false, the vehicle's current and maximum level
        /// from the garage config are logged.
        /// </summary>
        private void HandleCarUpgradeEvent(string avatar)
        {
            if (Enum.IsDefined(typeof(VehicleType), avatar))
            {
                VehicleType type = (VehicleType)Enum.Parse(typeof(VehicleType), avatar);
                if (!GarageUpgrades.UpgradeVehicle(type))
                {
                    GarageVehicleSerializableParameters config = GarageConfigDataManager.Instance.Config.vehiclesParameters[type];
                    Debug.LogWarning("Can't upgrade vehicle \"" + type + "\" (level: " + config.upgradeLevel + ", maxLevel: " + config.maxUpgradeLevel + ")");
                }
            }
        }

        /// <summary>
        /// A category is unlocked when its level name appears in the mode's level list and the
        /// score entry at the same index is not Locked. This relies on the score list following the
        /// level list's order and uses the default VehicleType's scores. Null, empty or unparsable
        /// categories, or an index out of range, give false.
        /// </summary>
        private bool HandleIsCategoryUnlockedEvent(string categoryId)
        {
            if (!string.IsNullOrEmpty(categoryId))
            {
                GameMode gameMode;
                string levelName;
                if (MultiplayerData.TryParseCategory(categoryId, out gameMode, out levelName))
                {
                    string[] levelList = LevelDataManager.Instance.GetLevelList(gameMode);
                    int index = Array.IndexOf(levelList, levelName);
                    List<LevelScoreData> scoreList = LevelScoreDataManager.Instance.LoadModeScores(gameMode, GameDifficulty.Normal, default(VehicleType));
                    if (index >= 0 && index < scoreList.Count)
                    {
                        return scoreList[index].LevelState != LevelState.Locked;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Amounts of zero or less add nothing, but RewardFromAMPWF is still raised.
        /// </summary>
        private void HandleRewardEvent(int amount)
        {
            if (amount > 0)
            {
                StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + amount);
            }

            OnRewardFromAMPWF();
        }

        /// <summary>
        /// In the menu scene this hides framework windows and closes the map obscurer. In the game
        /// scene it hides them and loads the menu; in any other scene nothing happens.
        /// </summary>
        private void HandleAvatarBackButtonPressed()
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                HideAMPWFWindows();
                MenuManager.Instance.CloseMenu("LevelsMapObscurer");
            }
            else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                HideAMPWFWindows();
                LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
            }
        }

        /// <summary>
        /// Looks up the bundled ghost for a tier and returns its time as text, or an empty string
        /// when the category does not parse or no resource exists. The resource path is
        /// "Ghosts/GhostsFiles/ghost_&lt;mode&gt;_&lt;level&gt;_&lt;tier&gt;".
        /// </summary>
        private string HandleGetChallengeTimeToBeatEventHandler(string categoryId, string difficulty)
        {
            GameMode gameMode;
            string levelName;
            if (MultiplayerData.TryParseCategory(categoryId, out gameMode, out levelName))
            {
                // Replace is case-sensitive, but Enum.Parse is called with ignoreCase set to true.
                // So "GOLD CHALLENGE" becomes "GOLD", which parses to Gold.
                SinglePlayerChallangeType scoreType = (SinglePlayerChallangeType)Enum.Parse(typeof(SinglePlayerChallangeType), difficulty.Replace(" CHALLENGE", string.Empty), true);
                // Enum.Parse also accepts numeric strings such as "7" that match no member; this
                // check turns those away.
                if (Enum.IsDefined(typeof(SinglePlayerChallangeType), scoreType))
                {
                    TextAsset resource = (TextAsset)Resources.Load("Ghosts/GhostsFiles/" + "ghost_" + gameMode + "_" + levelName + "_" + scoreType);
                    if (resource != null)
                    {
                        GhostRecordsTable ghost = Serializer.Deserialize<GhostRecordsTable>(resource.bytes);
                        return TextUtils.TimeFormater(ghost.Time);
                    }
                }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// The Stats_ events only re-raise framework UI actions, some with avatar names, so outside
        /// listeners can count them.
        /// </summary>
        public static event Action Stats_UpgradePropositionShown;

        private void OnUpgradePropositionShown()
        {
            if (Stats_UpgradePropositionShown != null)
                Stats_UpgradePropositionShown();
        }
        
        private void HandleUpgradePropositionShown()
        {
            OnUpgradePropositionShown();
        }
        
        public static event Action Stats_UpgradePropositionPressed;

        private void OnUpgradePropositionPressed()
        {
            if (Stats_UpgradePropositionPressed != null)
                Stats_UpgradePropositionPressed();
        }
        
        /// <summary>
        /// Raises the statistic, swaps the scene-finished handler for one load, and then goes to
        /// the menu. The swap keeps HandleLoadSceneFinished from opening the levels map on this
        /// particular return from the game scene.
        /// </summary>
        private void HandleUpgradePropositionPressed(AMPWF.Category category)
        {
            OnUpgradePropositionPressed();
            OpenUpgradeProposition_ChangeEvents();
            LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
        }

        private void OpenUpgradeProposition_ChangeEvents()
        {
            UnitySceneManager.LoadSceneFinished -= HandleLoadSceneFinished;
            UnitySceneManager.LoadSceneFinished += OpenUpgradeProposition_RestoreEvents;
        }

        /// <summary>
        /// Runs on the next scene-finish, removes itself and re-adds the regular handler, so
        /// exactly one load is skipped.
        /// </summary>
        private void OpenUpgradeProposition_RestoreEvents(string scene)
        {
            UnitySceneManager.LoadSceneFinished -= OpenUpgradeProposition_RestoreEvents;
            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
        }
        
        public static event Action<string> Stats_ChooseAvatarUpgradeForCoinsPressed;

        private void HandleChooseAvatarUpgradeForCoinsPressed(AMPWF.Avatar avatar)
        {
            if (Stats_ChooseAvatarUpgradeForCoinsPressed != null)
                Stats_ChooseAvatarUpgradeForCoinsPressed(avatar.avatarName);
        }

        public static event Action<string> Stats_ChooseAvatarUpgradeForAdPressed;

        private void HandleChooseAvatarUpgradeForAdPressed(AMPWF.Avatar avatar)
        {
            if (Stats_ChooseAvatarUpgradeForAdPressed != null)
                Stats_ChooseAvatarUpgradeForAdPressed(avatar.avatarName);
        }

        public static event Action<string> Stats_ChooseAvatarBuyForCoinsPressed;

        private void HandleChooseAvatarBuyForCoinsPressed(AMPWF.Avatar avatar)
        {
            if (Stats_ChooseAvatarBuyForCoinsPressed != null)
                Stats_ChooseAvatarBuyForCoinsPressed(avatar.avatarName);
        }

        public static event Action<string> Stats_ChooseAvatarRentForAdPressed;

        private void HandleChooseAvatarRentForAdPressed(AMPWF.Avatar avatar)
        {
            if (Stats_ChooseAvatarRentForAdPressed != null)
                Stats_ChooseAvatarRentForAdPressed(avatar.avatarName);
        }

        public static event Action<string> Stats_GetBetterCarPopup_GetForVideoAdPressed;

        private void HandleUpgradePopupRentForAdPressed(AMPWF.Avatar avatar)
        {
            if (Stats_GetBetterCarPopup_GetForVideoAdPressed != null)
                Stats_GetBetterCarPopup_GetForVideoAdPressed(avatar.avatarName);
        }

        public static event Action<string> Stats_GetBetterCarPopup_GetForCoinsPressed;

        private void HandleUpgradePopupBuyForCoinsPressed(AMPWF.Avatar avatar)
        {
            if (Stats_GetBetterCarPopup_GetForCoinsPressed != null)
                Stats_GetBetterCarPopup_GetForCoinsPressed(avatar.avatarName);
        }
        
        public static event Action<string, string> Stats_GetBetterCarPopup_Shown;

        private void HandleRentPopupShownEventHandler(AMPWF.Avatar currentAvatar, AMPWF.Avatar proposedAvatar)
        {
            if (Stats_GetBetterCarPopup_Shown != null)
                Stats_GetBetterCarPopup_Shown(currentAvatar.avatarName, proposedAvatar.avatarName);
        }
        
        /// <summary>
        /// Pauses and hides the avatar window and opens the currency menu for that vehicle. It then
        /// waits for a menu to close before restoring the window. Unknown avatar ids do nothing.
        /// </summary>
        private void HandleAvatarBuyEvent(string avatarId)
        {
            if (Enum.IsDefined(typeof(VehicleType), avatarId))
            {
                VehicleType vehicleType = (VehicleType) Enum.Parse(typeof(VehicleType), avatarId);
                AMPWFSingleton<ScreenControl>.Instance.chooseAvatarWindowControl.chooseAvatarWindowView.PauseAndHide();
                CurrencyMenus.OpenCommon(vehicleType);
                MenuManager.Instance.MenuClosed += MenuManager_Instance_MenuClosed;
            }
        }
        
        private void HandleAvatarUpgradeEvent(string avatarId)
        {
            
        }

        /// <summary>
        /// Acts when the enough-currency menu closes, or when the not-enough menu closes while the
        /// enough menu is not the current popup. Any other close leaves the subscription in place
        /// for a later close.
        /// </summary>
        private void MenuManager_Instance_MenuClosed(MenuWindow menuWindow)
        {
            if (menuWindow.name == CurrencyMenus.CommonEnoughCurrencyMenuName || (menuWindow.name == CurrencyMenus.CommonNotEnoughCurrencyMenuName && MenuManager.Instance.CurrentPopupMenu.name != CurrencyMenus.CommonEnoughCurrencyMenuName))
            {
                MenuManager.Instance.MenuClosed -= MenuManager_Instance_MenuClosed;
                AMPWFSingleton<ScreenControl>.Instance.chooseAvatarWindowControl.UpdateStats(CurrencyMenus.vehicleType.ToString());
                // The avatar window is shown again only if the cloud info was already displayed
                // (pref equals 1) and the CloudInfo popup is not the current popup.
                if (RemotePrefsAgent.GetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString()) == 1 && MenuManager.Instance.CurrentPopupMenu.name != "CloudInfo")
                    AMPWFSingleton<ScreenControl>.Instance.chooseAvatarWindowControl.chooseAvatarWindowView.ResumeAndShow();
            }
        }

        private void HandleRankingRewardReceived(List<Reward> rewardsList)
        {
            Debug.Log("AMPWF Ranking: reward received");
            OnRankingReset(true);
        }

        private void HandleRankingNoRewardReceived()
        {
            Debug.Log("AMPWF Ranking: no reward received");
            OnRankingReset(false);
        }

        public static event Action<bool> RankingReset;

        /// <summary>
        /// Sets the pref and raises RankingReset only when the player has at least one star
        /// somewhere. Otherwise the reset produces no popup flag and no event.
        /// </summary>
        private void OnRankingReset(bool isAnyRewardAvailable)
        {
            bool levelsMin1Stars = IsAnyLevelFinished();
            Debug.Log("AMPWF Ranking: levelsMin1Stars: " + levelsMin1Stars);
            if (levelsMin1Stars)
            {
                RemotePrefsAgent.SetInt(PrefNamesInt.ShouldShowMultiplayerRankingEndedPopup.ToString(), 1);
                Debug.Log("AMPWF Ranking: OnRankingReset("+isAnyRewardAvailable+")");
                if (RankingReset != null)
                    RankingReset(isAnyRewardAvailable);
            }
        }
        
        /// <summary>
        /// Checks every mode and vehicle pair at Normal difficulty and returns at the first level
        /// with a star. With no stars anywhere, every pair's scores are loaded before false is
        /// returned.
        /// </summary>
        public static bool IsAnyLevelFinished()
        {
            foreach (GameMode gameMode in Enum.GetValues(typeof (GameMode)))
            {
                foreach (VehicleType vehicleType in Enum.GetValues(typeof (VehicleType)))
                {
                    List<LevelScoreData> scoreList = LevelScoreDataManager.Instance.LoadModeScores(gameMode, GameDifficulty.Normal, vehicleType);
                    foreach (LevelScoreData lsd in scoreList)
                    {
                        if (lsd.StarCount > 0)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Picks a random game mode that is not ignored, then a random level of that mode that is
        /// not ignored. Random.Range with ints excludes the maximum, so each index falls inside the
        /// filtered list.
        /// </summary>
        private MultiplayerData SelectRandomMatchData()
        {
            MultiplayerData md = new MultiplayerData();
            List<GameMode> gameModes = Enum.GetValues(typeof(GameMode)).OfType<GameMode>().ToList();
            
            if (ValvitixAsyncMultiplayerData.ignoredGameModes != null && ValvitixAsyncMultiplayerData.ignoredGameModes.Length > 0)
            {
                // The loop runs backwards so that RemoveAt does not shift entries that have not
                // been visited yet.
                for (int i = gameModes.Count - 1; i >= 0 ; i--)
                {
                    if (ValvitixAsyncMultiplayerData.ignoredGameModes.Contains(gameModes[i]))
                        gameModes.RemoveAt(i);
                }
            }
            int randomIndex = UnityEngine.Random.Range(0, gameModes.Count);
            md.gameMode = gameModes[randomIndex];

            List<string> levels = LevelDataManager.Instance.GetLevelList(md.gameMode).ToList();
            if (ValvitixAsyncMultiplayerData.ignoredLevels != null && ValvitixAsyncMultiplayerData.ignoredLevels.Length > 0)
            {
                for (int i = levels.Count - 1; i >= 0; i--)
                {
                    // A level is dropped only when both its mode and its name match an ignored
                    // entry, so the same name stays available in other modes.
                    for (int j = 0; j < ValvitixAsyncMultiplayerData.ignoredLevels.Length; j++)
                    {
                        ValvitixAsyncMultiplayerData.IgnoredLevel il = ValvitixAsyncMultiplayerData.ignoredLevels[j];
                        if (il.gameMode == md.gameMode && il.levelName == levels[i])
                        {
                            levels.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            int index = UnityEngine.Random.Range(0, levels.Count);
            md.levelName = levels[index];

            return md;
        }

        /// <summary>
        /// Builds the avatar list passed to the framework at startup. No in-app id counts as owned,
        /// and a defined id uses the store's check on the item or its dependencies. An undefined id
        /// is logged and ownership is drawn with Random.Range(0, 100) &gt; 50, which is true for 49
        /// of the 100 values.
        /// </summary>
        protected List<AvatarInfo> GetCurrentAvatarInfo()
        {
            List<AvatarInfo> avatarInfoList = new List<AvatarInfo>();

            List<AMPWF.Avatar> avatars = AMPWFHandler.GetAvatars();

            foreach (AMPWF.Avatar avatar in avatars)
            {
                if (avatar != null)
                {
                    bool purchased = false;
                    if (string.IsNullOrEmpty(avatar.inappId))
                    {
                        purchased = true;
                    }
                    else if (StoreManager.Instance.InappDefined(avatar.inappId))
                    {
                        purchased = StoreManager.Instance.ItemOrDependenciesPurchaseCheck(avatar.inappId);
                    }
                    else
                    {
                        Debug.LogWarning("Inapp " + avatar.inappId + " is not defined!");
                        if (UnityEngine.Random.Range(0, 100) > 50)
                            purchased = true;
                    }

                    // The upgrade level is reported 1-based, so a garage upgradeLevel of 2 is sent
                    // as 3. Unowned avatars, unknown vehicle names and vehicles missing from the
                    // garage config stay at 1.
                    int upgradeLevel = 1;
                    if (purchased)
                    {
                        if (Enum.IsDefined(typeof(VehicleType), avatar.avatarId))
                        {
                            VehicleType vt = (VehicleType) Enum.Parse(typeof(VehicleType), avatar.avatarId);
                            GarageVehicleSerializableParameters param;
                            if (GarageConfigDataManager.Instance.Config.vehiclesParameters.TryGetValue(vt, out param))
                            {
                                upgradeLevel = param.upgradeLevel + 1;
                            }
                        }
                    }

                    avatarInfoList.Add(new AvatarInfo(avatar.avatarId, purchased, upgradeLevel, avatar.inappId, avatar.accelerationLevels, avatar.handlingLevels, avatar.topSpeedLevels));
                }
                else
                {
                    Debug.LogWarning(avatar + " is not configured for multiplayer!");
                }
            }

            return avatarInfoList;
        }
        
        /// <summary>
        /// Closes all framework windows and raises AMPWFWindowsHideEvent when any are active. With
        /// none active, the back action goes to the menu manager's GoBack instead.
        /// </summary>
        public static void HideAMPWFWindows()
        {
            if (ScreenControl.IsAnyWindowActive())
            {
                AMPWFSingleton<ScreenControl>.Instance.HideAllWindows();
                OnAMPWFWindowsHide();
            }
            else
            {
                MenuManager.Instance.GoBack();
            }
        }
        
        public static event Action AMPWFWindowsHideEvent;
        
        static void OnAMPWFWindowsHide()
        {
            if (AMPWFWindowsHideEvent != null) AMPWFWindowsHideEvent();
        }
    }
}
