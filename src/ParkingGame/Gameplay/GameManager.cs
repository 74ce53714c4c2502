using System;
using System.Collections.Generic;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Statistics;
using Settings;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Runs the level chosen in GameSettings.levelSettings in the game scene: load, play, finish
	/// with a result (score saved, end animation, end screen), restart.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Seconds added to the time for each obstacle hit while playing; the hit is a crash (CrashHandling).
		/// </summary>
		public float collisionPenalty = 2f;

		public string backgroundMenuName = "BackgroundMenu";

		public string endGameMenuName = "EndGameMenuMulti";

		public string pauseMenuName = "PauseMenu";

		public static GameManager Instance { get; private set; }

		/// <summary>
		/// Raised when a game scene's manager comes up, before it loads its level.
		/// </summary>
		public static event Action InstanceInit;

		public event Action GameStarted;

		public event Action GameRestart;

		public event Action GameFinished;

		public event Action LevelLoaded;

		public event Action VehicleLoaded;

		public GameState GameState { get; internal set; }

		public GameResult GameResult { get; private set; }

		public float ElapsedTime { get; private set; }

		public float PenaltyTime { get; private set; }

		/// <summary>
		/// 0-based index of the level in its mode's list.
		/// </summary>
		public int LevelIndex { get; private set; }

		/// <summary>
		/// Score of the last finished run.
		/// </summary>
		public IScore Score { get; private set; }

		public LevelScoreData CurrentScoreData
		{
			get { return CurrentModeScoreData[LevelIndex]; }
		}

		public List<LevelScoreData> CurrentModeScoreData { get; private set; }

		public EndGameAnimation EndGameAnimation { get; private set; }

		void Awake()
		{
			Instance = this;
			EndGameAnimation = GetComponentInChildren<EndGameAnimation>();
			if (EndGameAnimation != null)
			{
				EndGameAnimation.AnimationFinished += ShowEndGameScreen;
			}
		}

		void Start()
		{
			MenuManager.Instance.MenuOpen += HandleMenuOpen;
			MenuManager.Instance.MenuClosed += HandleMenuClosed;
			OnInstanceInit();
			LoadLevel();
		}

		void OnDestroy()
		{
			MenuManager.Instance.MenuOpen -= HandleMenuOpen;
			MenuManager.Instance.MenuClosed -= HandleMenuClosed;
			PauseLevel(false);
		}

		void Update()
		{
			if (GameState == GameState.Playing)
			{
				ElapsedTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// Loads the chosen level into the current scenery and waits for StartGame.
		/// </summary>
		public void LoadLevel()
		{
			LevelSettings settings = GameSettings.Instance.levelSettings;
			GameSettings.Instance.loadedLevelSettings = new LevelSettings(settings);
			LevelIndex = Array.IndexOf(LevelDataManager.Instance.GetLevelList(settings.GameMode), settings.LevelName);
			LoadScores();
			ElapsedTime = 0f;
			PenaltyTime = 0f;
			GameState = GameState.None;
			Debug.Log("Level loaded: " + settings.GameMode + " " + settings.LevelName + " (" + settings.SceneryName + ")");
			OnLevelLoaded();
			// A fresh vehicle each run; its meter starts from the vehicle's lifetime distances (statistics reloaded just above).
			Vehicle previous = FindObjectOfType<Vehicle>();
			if (previous != null)
			{
				Destroy(previous.gameObject);
			}
			VehicleStatsMeter meter = ((GameObject)Instantiate(Resources.Load("Vehicles/" + settings.VehicleType))).GetComponent<VehicleStatsMeter>();
			VehicleStats stats = StatisticsManager.Instance.Stats.VehicleStats.Find(v => v.VehicleType == settings.VehicleType);
			if (stats != null)
			{
				meter.startDistance = stats.Distance;
				meter.startDistanceReverse = stats.DistanceReverse;
			}
			meter.ObstacleCollision += HandleObstacleCollision;
			OnVehicleLoaded();
		}

		/// <summary>
		/// The player's tap starts driving, only while the loaded level waits for it.
		/// </summary>
		public void StartGame()
		{
			if (GameState != GameState.None)
			{
				return;
			}
			GameState = GameState.Playing;
			OnGameStarted();
		}

		/// <summary>
		/// Ends the run: the score is saved, then the end animation leads to the end screen.
		/// </summary>
		internal void FinishGame(GameResult result)
		{
			GameResult = result;
			GameState = GameState.EndGameAnimation;
			LevelSettings settings = GameSettings.Instance.loadedLevelSettings;
			ModeLevelConfig config = GameConfigDataManager.Instance.GetLevelConfig(settings.GameMode, settings.LevelName);
			Score = new LevelScore(result == GameResult.Success, ElapsedTime + PenaltyTime, config.StarTimes, CurrentScoreData);
			LevelScoreDataManager.Instance.SaveScore(settings.GameMode, settings.GameDifficulty, settings.VehicleType, LevelIndex, Score);
			LoadScores();
			Debug.Log("Game finished: " + result + " time " + Score.ScoredTime.ToString("F2") + " stars " + Score.StarCount + " score " + Score.finalScore);
			OnGameFinished();
			if (EndGameAnimation != null)
			{
				EndGameAnimation.Play();
			}
			else
			{
				ShowEndGameScreen();
			}
		}

		/// <summary>
		/// Plays the same level again from its start, closing the end screen and any open menu.
		/// </summary>
		public void RestartLevel()
		{
			GameState = GameState.RestartingLevel;
			OnGameRestart();
			LoadLevel();
			MenuManager.Instance.CloseMenu(backgroundMenuName, false);
			MenuManager.Instance.CloseMenu(endGameMenuName, false);
			while (MenuManager.Instance.CurrentMenu != null)
			{
				MenuManager.Instance.GoBack(false);
			}
		}

		/// <summary>
		/// Stops or resumes the game's time.
		/// </summary>
		public void PauseLevel(bool pause)
		{
			Time.timeScale = pause ? 0f : 1f;
		}

		private void LoadScores()
		{
			LevelSettings settings = GameSettings.Instance.loadedLevelSettings;
			CurrentModeScoreData = LevelScoreDataManager.Instance.LoadModeScores(settings.GameMode, settings.GameDifficulty, settings.VehicleType);
		}

		private void ShowEndGameScreen()
		{
			GameState = GameState.EndGameScreen;
			MenuManager.Instance.OpenMenu(backgroundMenuName);
			MenuManager.Instance.OpenMenu(endGameMenuName);
		}

		private void HandleObstacleCollision(Collision collision)
		{
			if (GameState == GameState.Playing)
			{
				PenaltyTime += collisionPenalty;
				CrashHandling.Instance.HandleCrash();
			}
		}

		/// <summary>
		/// The level's time stands still from the moment the pause menu starts opening until it has closed
		/// with no menu over the level (a menu opened from it keeps the level paused) or the level is left.
		/// </summary>
		private void HandleMenuOpen(MenuWindow menu)
		{
			if (menu.name == pauseMenuName)
			{
				PauseLevel(true);
			}
		}

		private void HandleMenuClosed(MenuWindow menu)
		{
			if (menu.name == pauseMenuName && MenuManager.Instance.CurrentMenu == null)
			{
				PauseLevel(false);
			}
		}

		private static void OnInstanceInit()
		{
			if (InstanceInit != null)
			{
				InstanceInit();
			}
		}

		private void OnGameStarted()
		{
			if (GameStarted != null)
			{
				GameStarted();
			}
		}

		private void OnGameRestart()
		{
			if (GameRestart != null)
			{
				GameRestart();
			}
		}

		private void OnGameFinished()
		{
			if (GameFinished != null)
			{
				GameFinished();
			}
		}

		private void OnLevelLoaded()
		{
			if (LevelLoaded != null)
			{
				LevelLoaded();
			}
		}

		private void OnVehicleLoaded()
		{
			if (VehicleLoaded != null)
			{
				VehicleLoaded();
			}
		}
	}
}
