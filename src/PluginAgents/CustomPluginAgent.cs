/*
 * Runs launch-time and end-of-level logic in response to plugin, scene and menu events. Init
 * subscribes a single shared instance to those events. On the first launch, TryImmediateLaunch can
 * skip the menu and load a level directly. When the end-game menu opens after a win that beat the
 * ghost car, it shows a cross-promo ad or a rate popup on levels listed in remote parameters, at
 * most once per mode and level. Returning from the background counts a new start when at least
 * eight hours have passed since the last counted one.
 */
using System.Collections;
using AMPWF;
using AMPWF.LoadingScreen;
using AMPWF.ResultWindow;
using ValvitixGhost;
using PluginAgents;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using Plugins.SweatShop.Valvitix.Agents.RemoteParamAliasAgent;

namespace PluginAgents
{
	public class CustomPluginAgent {
		/// <summary>
		/// Static members forward to this instance, so every event handler shares lastLevelIndex.
		/// </summary>
		private static readonly CustomPluginAgent instance = new CustomPluginAgent();
		/// <summary>
		/// -1 means no level has had end-screen content yet in the current scene; it is reset on
		/// each scene load.
		/// </summary>
		private int lastLevelIndex = -1;

		public static int StartsCount {
			get { return RemotePrefsAgent.GetInt(PrefNamesInt.RunsCount.ToString()); }
			private set { RemotePrefsAgent.SetInt(PrefNamesInt.RunsCount.ToString(), value);}
		}
		
		public static bool WasDirectLaunchExecuted {
			get { return RemotePrefsAgent.GetInt(PrefNamesInt.WasMenuSkipped.ToString()) != 0;}
			set { RemotePrefsAgent.SetInt(PrefNamesInt.WasMenuSkipped.ToString(), value?1:0);}
		}

		/// <summary>
		/// Each call adds the handlers again, so a second call would make each event fire them
		/// twice.
		/// </summary>
		public static void Init()
		{
			instance.init();
		}

		private void init()
		{
			PluginManager.PluginManagerMakePauseEvent += HandlePluginManagerMakePauseEvent;
			PluginManager.BackFromBackgroundEvent += HandleBackFromBackground;
			UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
			MenuManager.Instance.MenuOpened += HandleMenuOpened;
		}

		
		public static void TryImmediateLaunch ()
		{
			if (!WasDirectLaunchExecuted)
			{
				instance.LoadFirstLevelImmediate();
			}
		}

		void LoadFirstLevelImmediate()
		{
			bool shouldSkipMenu = PluginManagerUtil.GetRemoteParamBool(RemoteParamName.FIRST_START_MENUS_SKIP, true);

			if (shouldSkipMenu) {
				CoroutineHost.HostCoroutine (WaitAndLoadLevel ());
			}

			// This is set even when skipping is disabled, so the skip decision is made only on the
			// first launch.
			WasDirectLaunchExecuted = true;
		}

		IEnumerator WaitAndLoadLevel ()
		{
			MenuManager.Instance.OpenMenu("Loading", false);
			yield return new WaitForEndOfFrame ();
			
			// Scores and level names are read as parallel lists indexed by level position.
			var scores = LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameDifficulty.Normal, GameSettings.Instance.levelSettings.VehicleType);
			var levelNameList = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
			string levelName = null;
			for (int i = 0; i < scores.Count; i++) {
				if (scores [i].LevelState != LevelState.NOT_DONE) {
					levelName = levelNameList [i];
					break;
				}
			}

			// If no level qualifies, no scene is loaded and the Loading menu opened above stays
			// open.
			if (!string.IsNullOrEmpty(levelName))
			{
				GameSettings.Instance.levelSettings.LevelName = levelName;
				GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
				AdManager.HideBanner();
				GameSettings.Instance.levelSettings.GameplayType = GameplayType.SinglePlayer;
				UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
			}

			yield return new WaitForEndOfFrame ();
		}

		void HandleLoadSceneFinished (string obj)
		{
			lastLevelIndex = -1;
		}
			

		void HandleMenuOpened (MenuWindow obj)
		{
			// End-screen content is offered only when the multiplayer end menu opens with no
			// windows queued in the cycle, and never in tutorial or async tournament play.
			if (obj.name == "EndGameMenuMulti" && MenuManager.Instance.WindowsInCycle == 0 && GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial && GameSettings.Instance.levelSettings.GameplayType != GameplayType.AsyncMultiplayerTournament)
			{
				CoroutineHost.HostCoroutine(WaitAndTryShowingEndScreenContent());
			}
		}

		IEnumerator WaitAndTryShowingEndScreenContent()
		{
			yield return new WaitForEndOfFrame();

			TryShowingEndScreenContent();
		}
		private void TryShowingEndScreenContent()
		{
			if (AdManager.ShowAdsCheck())
			{
				if (GameManager.Instance != null && GameManager.Instance.LevelIndex != lastLevelIndex && GameManager.Instance.GameResult == GameResult.VICTORY)
				{
					// The win counts only if elapsed plus penalty time is strictly below the
					// ghost's total time.
					if (GhostManager.Instance != null && GhostManager.Instance.ghostCar != null && (GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime) < GhostManager.Instance.ghostCar.GetGhostTotalTime())
					{
						// Recording the level first prevents a reopened end menu from showing
						// content twice for the same level.
						lastLevelIndex = GameManager.Instance.LevelIndex;
						ExecuteActionOnLevels("SUCCESS_LEVELS_CROSS_PROMO", PrefNamesInt.WasCrossPromoDisplayed, ShowCrossPromo);

						if (PlayerPrefs.GetInt(PrefNamesInt.WasAppRated.ToString()) == 0)
						{
							ExecuteActionOnLevels("SUCCESS_LEVELS_RATE_POPUP", PrefNamesInt.WasRatePopupDisplayed, ShowRatePopup);
						}
					}
				}
			}
		}
		
		void ShowCrossPromo()
		{
			Debug.Log(">>>>Show Cross promo");
			AdManager.ShowCachedFullScreenAdWithVariant(AdManager.FullScreenVariant.CROSS_PROMO.ToString());
		}

		void ShowRatePopup()
		{
			Debug.Log(">>>>Open Rate Popup");
			ScreenControl.Instance.resultWindowControl.resultWindowView.PauseAndHide();
			MenuManager.Instance.OpenMenu("RatePopup");
		}

		private void ExecuteActionOnLevels(string remoteKey, PrefNamesInt prefName, System.Action action)
		{
			if (action != null)
			{
				var levels = PluginManagerUtil.GetRemoteParamIntArray(remoteKey);
				if (levels != null)
				{
					for (int i = 0; i < levels.Length; i++)
					{
						// The remote lists use one-based level numbers. For example, LevelIndex 4
						// matches the entry 5, and the key becomes the pref name, then the game
						// mode, then "5".
						string key = prefName.ToString() + (GameSettings.Instance.levelSettings.GameMode).ToString() + levels[i].ToString();
						int prefs = RemotePrefsAgent.GetInt(key);
						// The pref is set to 1 before the action runs, so each mode and level
						// fires it only once.
						if (prefs == 0 && GameManager.Instance.LevelIndex + 1 == levels[i])
						{
							RemotePrefsAgent.SetInt(key, 1);
							action();
						}
					}
				}
			}
		}

		void HandlePluginManagerMakePauseEvent ()
		{
			if (DragObserver.Instance != null ) {
				DragObserver.Instance.EndAllTouches ();
			}
		}
		void HandleBackFromBackground ()
		{
			CheckStartsCount();
		}
		private void CheckStartsCount()
		{
			if (IsNewStart ()) {
				StartsCount++;
				GameSettings.Instance.LastActive = System.DateTime.Now;
			}
		}

		private bool IsNewStart ()
		{
			// LastActive changes only when a start is counted, so the eight hours run from the
			// last counted start, not from the last resume.
			return  (System.DateTime.Now - GameSettings.Instance.LastActive).TotalHours >= 8;
		}
	}
}
