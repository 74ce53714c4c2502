/*
 * Keeps one persisted statistics record for the player and updates it from events raised by the
 * store, the game manager and the game state recorder. Init must run first to hook these events,
 * and RegisterCarMeter must be called before a level finishes, because the level-finish handler
 * reads the vehicle meter directly. When a level loads, the record is reloaded from disk. When a
 * level finishes, the handler folds the run into per-vehicle, per-level and overall totals, adds a
 * history entry, raises LevelStatsRegistered and saves. Currency gains and rewinds are added in
 * between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValvitixGhost;
using DataManagement;
using ParkingGame.Gameplay;
using IAP;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

namespace ParkingGame.Statistics
{
    public class StatisticsManager : DocsDataManager
	{
		/// <summary>
		/// Joined with fileName to give the single storage key "Statistics/statistics", used by
		/// both SaveData and LoadData.
		/// </summary>
		const string directoryPath = "Statistics/";
		const string fileName = "statistics";

		/// <summary>
		/// Created up front so the currency and rewind handlers have an object to write to before
		/// the first LoadStatistics call.
		/// </summary>
		private StatisticsData statistics = new StatisticsData();
		public StatisticsData Stats{
			get { return statistics; }
		}

		private VehicleStatsMeter vehicleStatMeter;
		public VehicleStatsMeter VehicleStatsMeter
		{
			get { return vehicleStatMeter; }
		}


		private float startTime;

		// --------------------------

		private static StatisticsManager instance;

		public event Action<Obstacle> CollisionRegistered;
		public event Action LevelStatsRegistered;


		// --------------------------

		public static StatisticsManager Instance {
			// Created with new on first access rather than found in a scene, so the getter returns
			// an instance from the first call on.
			get {   
				if (instance == null) {
					instance = new StatisticsManager();
				}
				return instance;
			}
		}

		public void Init()
		{	
			// The currency baseline can only be read once the store is ready, so the handler is
			// hooked either now or when StoreInitialized fires.
			if (!StoreManager.Instance.IsInitialized)
			{
				StoreManager.Instance.StoreInitialized += InitStoreManager;
			}
			else
			{
				InitStoreManager();
			}

			// InstanceInit calls InitGameManager again whenever a game manager appears; the direct
			// call covers one that already exists.
			GameManager.InstanceInit += InitGameManager;
			InitGameManager();
		}

		private void InitGameManager()
		{
			// Tutorial levels get no level or recorder subscriptions, so they add no runs, fails,
			// history or rewinds.
			if (GameSettings.Instance.levelSettings.GameplayType != GameplayType.Tutorial)
			{
				if (GameManager.Instance != null) {
					GameManager.Instance.LevelLoaded += HandleLevelLoaded;
					GameManager.Instance.GameFinished += HandleLevelFinished;	
				}				

				
				if (GameStateRecorder.Instance != null)
				{
					GameStateRecorder.Instance.StateChanged += GameStateRecorderStateChanged;
				}
			}
		}

		/// <summary>
		/// Last currency balance seen, used to turn each balance change into a difference.
		/// </summary>
		private int lastCurrencyCount;

		private void InitStoreManager()
		{	
			lastCurrencyCount = StoreManager.Instance.CurrencyCount;
			StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
		}

		void GameStateRecorderStateChanged (GameStateRecorder.RecorderState state)
		{
			// Both rewind states count, so each change into either state adds one to the rewind
			// count.
			if (state == GameStateRecorder.RecorderState.Rewinding || state == GameStateRecorder.RecorderState.ForcingRewind)
			{
				statistics.GameStatTotal.rewindUseCount++;
			}
		}

		private void HandleCurrencyCountChanged(int CurrencyCount)
		{
			// With a baseline of 100, a new balance of 130 adds 30 and saves at once. A new
			// balance of 90 adds nothing, and the baseline still moves to 90, so spending is never
			// counted as earnings.
			int diff = CurrencyCount - lastCurrencyCount ;
			if (diff > 0)
			{
				statistics.GameStatTotal.CurrencyEarned += diff;
				Instance.SaveStatistics();
			}
			lastCurrencyCount = CurrencyCount ;
		}


		public void RegisterCarMeter(VehicleStatsMeter statMeter)
		{
			vehicleStatMeter = statMeter;
		}

		public void SaveStatistics(){			
			SaveData (directoryPath + fileName, this.statistics);
		}

		public void LoadStatistics(){
			// Replaces the in-memory record entirely. The null checks below fill in a missing file
			// or missing collections, so later Find and Where calls need no null guards.
			statistics = LoadData<StatisticsData>(directoryPath + fileName);
			if (statistics == null) {
				statistics = new StatisticsData ();
			}

			if (statistics.GameStatTotal == null) {
				statistics.GameStatTotal = new GameStatTotals ();
			}			

			if (statistics.VehicleStats == null) {
				statistics.VehicleStats = new List<VehicleStats> ();
			}

			if (statistics.LevelsStats == null) {
				statistics.LevelsStats = new List<LevelStatTotals> ();
			}

			if (statistics.LevelHistory == null) {
				statistics.LevelHistory = new List<LevelHistoryData> ();
			}
		}

		private void HandleCarStatMeterObstacleCollision(Collision obj)
		{			
			statistics.GameStatTotal.Collisions = statistics.GameStatTotal.Collisions + 1;
		}

		private void HandleLevelLoaded()
		{
			// Anything changed in memory since the last save is replaced by the stored copy here.
			LoadStatistics();
		}

		void HandleLevelFinished ()
		{	
			IScore levelScore = GameManager.Instance.Score;

			// Taken before this run's entry may be created below, so a newly added entry is not in
			// this list. Entries that already exist are shared references and do see this run's
			// counter changes.
			var allVStateLevelStats = statistics.LevelsStats.Where (x => x.GameDifficulty == GameDifficulty.Normal && x.VehicleType == GameSettings.Instance.levelSettings.VehicleType).ToList ();

			statistics.currentCarStats = statistics.VehicleStats.Find (x => x.VehicleType == GameSettings.Instance.levelSettings.VehicleType);
			// Overwritten with this run's collision count rather than accumulated. It throws if no
			// meter has been registered.
			statistics.GameStatTotal.Collisions = vehicleStatMeter.CollisionCount;					

			if (statistics.currentCarStats == null) {
				statistics.currentCarStats = new VehicleStats ();
				statistics.currentCarStats.VehicleType = GameSettings.Instance.levelSettings.VehicleType;
				statistics.VehicleStats.Add (statistics.currentCarStats);
			}

			// Per-level totals are keyed by level name, difficulty and vehicle, and an entry is
			// created the first time a combination finishes.
			LevelStatTotals levelStats = statistics.LevelsStats.Find (x => 
				x.LevelName == GameSettings.Instance.levelSettings.LevelName 
				&& x.GameDifficulty == GameSettings.Instance.levelSettings.GameDifficulty 
				&& x.VehicleType == GameSettings.Instance.levelSettings.VehicleType);

			if (levelStats == null) {
				levelStats = new LevelStatTotals ();
				levelStats.LevelName = GameSettings.Instance.levelSettings.LevelName;
				levelStats.GameDifficulty = GameSettings.Instance.levelSettings.GameDifficulty;
				levelStats.VehicleType = GameSettings.Instance.levelSettings.VehicleType;
				statistics.LevelsStats.Add (levelStats);
			}
				
			// A run counts as won only if it succeeded and elapsed plus penalty time is at most
			// the ghost's total time. With 40 s elapsed, a 5 s penalty and a 46 s ghost, 45 ≤ 46
			// wins. Against a 44 s ghost, the same successful run falls to the else branch and
			// counts as a fail.
			if (GameManager.Instance.GameResult == GameResult.Success && GhostManager.Instance != null && GhostManager.Instance.ghostCar != null && GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime <= GhostManager.Instance.ghostCar.GetGhostTotalTime ())
			{
				statistics.GameStatTotal.isWinRace = true;

				if (statistics.GameStatTotal.Collisions == 0)
				{
					// Clean distance grows only for won runs with zero collisions in this run, and
					// includes reverse distance.
					statistics.currentCarStats.DistanceClean += vehicleStatMeter.distance + vehicleStatMeter.distanceReverse;
				}

				// A star count outside 0–3 increments none of the run counters.
				int starCount = levelScore.StarCount;
				if (starCount == 0)
				{
					levelStats.StarCount0Runs++;
				} else if (starCount == 1)
				{
					levelStats.StarCount1Runs++;
				} else if (starCount == 2)
				{
					levelStats.StarCount2Runs++;
				} else if (starCount == 3)
				{
					levelStats.StarCount3Runs++;
				}

				// The run totals are rebuilt from scratch as sums over all Normal-difficulty
				// entries for this vehicle, so they never drift from the per-level counters.
				var levelStatsStars = statistics.LevelsStats.Where (x => x.VehicleType == GameSettings.Instance.levelSettings.VehicleType && x.GameDifficulty == GameDifficulty.Normal).ToList ();
				statistics.GameStatTotal.runs3Stars = 0;
				statistics.GameStatTotal.runs2Stars = 0;
				statistics.GameStatTotal.runs1Star = 0;
				foreach (var levelStat in levelStatsStars)
				{
					statistics.GameStatTotal.runs3Stars += levelStat.StarCount3Runs;
					statistics.GameStatTotal.runs2Stars += levelStat.StarCount2Runs;
					statistics.GameStatTotal.runs1Star  += levelStat.StarCount1Runs;
				}

				List<LevelScoreData> modeTypeScoresData = new List<LevelScoreData>();
				if (GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Normal)
				{
					// Reset before the loops below recount them from saved mode scores; on other
					// difficulties they keep their values.
					statistics.GameStatTotal.levels3Stars = 0;
					statistics.GameStatTotal.levels2Stars = 0;
					statistics.GameStatTotal.levelsMin1Stars = 0;
					statistics.GameStatTotal.levelsGolden = 0;
					statistics.GameStatTotal.totalModeScore = 0;
					statistics.GameStatTotal.starCount = 0;

					// Collects the saved Normal scores for this vehicle across every GameMode
					// value.
					foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
					{
						modeTypeScoresData.AddRange(LevelScoreDataManager.Instance.LoadModeScores(mode, GameDifficulty.Normal, GameSettings.Instance.levelSettings.VehicleType));
					}

					statistics.currentCarStats.Distance += vehicleStatMeter.distance;
					statistics.currentCarStats.DistanceReverse += vehicleStatMeter.distanceReverse;
					// Airborne values are replaced with this run's longest jump, while forward and
					// reverse distance accumulate.
					statistics.currentCarStats.AirbornDistance = vehicleStatMeter.distanceInAir;
					statistics.currentCarStats.AirbornTime = vehicleStatMeter.timeInAir;
					// A direction below -2 counts as finishing reversed. With no vehicle the meter
					// returns 0, so this is false.
					statistics.currentCarStats.FinishInReversedDirection = vehicleStatMeter.VehicleDrivingDirection() < -2f;

					if (PointsManager.Instance != null)
					{
						statistics.currentCarStats.DriftValidSpeed = PointsManager.Instance.TopDriftValidSpeed;
						statistics.currentCarStats.DriftMaxScore = PointsManager.Instance.MaxDriftPoints;
						statistics.currentCarStats.DriftValidScore = PointsManager.Instance.MaxValidDriftPoints;
						statistics.currentCarStats.FinishWithDrift = PointsManager.Instance.drift;
					}

					// Sums the best score of every entry in the game manager's current mode score
					// data.
					foreach (var modeTypeScore in GameManager.Instance.CurrentModeScoreData)
					{
						statistics.GameStatTotal.totalModeScore = statistics.GameStatTotal.totalModeScore +
						modeTypeScore.ScoreBest;
					}

					foreach (var modeTypeScore in modeTypeScoresData)
					{					
						// A level with 2 stars adds 1 to levelsMin1Stars, 1 to levels2Stars, 0 to
						// levels3Stars and 2 to starCount.
						statistics.GameStatTotal.levelsMin1Stars += Util.BoolToInt(modeTypeScore.StarCount > 0);
						statistics.GameStatTotal.levels2Stars += Util.BoolToInt(modeTypeScore.StarCount >= 2);
						statistics.GameStatTotal.levels3Stars += Util.BoolToInt(modeTypeScore.StarCount == 3);

						statistics.GameStatTotal.starCount += modeTypeScore.StarCount;
					}

					foreach (var stat in allVStateLevelStats)
					{
						// A level counts as golden once any Normal run of it has earned 3 stars.
						statistics.GameStatTotal.levelsGolden += stat.StarCount3Runs > 0 ? 1 : 0;
					}
				}

				
				// On other difficulties starCount is not recomputed, so the store receives the
				// last stored value.
				StoreManager.Instance.SetCurencyStarCount(statistics.GameStatTotal.starCount);
			}
			else
			{
				levelStats.FailsCount++;
				statistics.GameStatTotal.isWinRace = false;
			}
					
			// Set in both branches and before the event, so LevelStatsRegistered listeners can
			// read this run's level entry.
			statistics.currentLevelStats = levelStats;

			LevelHistoryData levelHistory = new LevelHistoryData();
			levelHistory.Score = levelScore.finalScore;
			levelHistory.StarCount = levelScore.StarCount;
			levelHistory.PlayedFirstTime = levelScore.isFirst;
			levelHistory.WasHighscore = levelScore.isHighscore;
			levelHistory.Vehicle = GameSettings.Instance.levelSettings.VehicleType;			
			levelHistory.GameDifficulty = GameSettings.Instance.levelSettings.GameDifficulty;           
			levelHistory.LevelName = GameSettings.Instance.levelSettings.LevelName;                           
			statistics.AddScoreToHistory(levelHistory); 

			// Listeners run before the save, so they see the updated in-memory record.
			OnLevelStatsRegistered();      

			SaveStatistics();
		}


		// --------------------------

		void OnCollisionRegistered (Obstacle obstacle)
		{
			if (CollisionRegistered != null) {
				CollisionRegistered(obstacle);
			}
		}

		void OnLevelStatsRegistered ()
		{
			if (LevelStatsRegistered != null)
			{
				LevelStatsRegistered();
			}
		}
			

		/// <summary>
		/// Writes the aggregated totals to the Unity console, one value per line.
		/// </summary>
		void PrintStatistics(){
			Debug.Log("Collisions: " + statistics.GameStatTotal.Collisions);
			Debug.Log("GameFinished: " + statistics.GameStatTotal.GamesFinished);
			Debug.Log("Levels3Star: " + statistics.GameStatTotal.levels3Stars);
			Debug.Log("LevelsGolden: " + statistics.GameStatTotal.levelsGolden);
			Debug.Log("LevelsMin1Star: " + statistics.GameStatTotal.levelsMin1Stars);
			Debug.Log("runs1Star: " + statistics.GameStatTotal.runs1Star);
			Debug.Log("runs2Stars: " + statistics.GameStatTotal.runs2Stars);
			Debug.Log("runs3Stars: " + statistics.GameStatTotal.runs3Stars);
			Debug.Log("starCount: " + statistics.GameStatTotal.starCount);
			Debug.Log("totalModeScore: " + statistics.GameStatTotal.totalModeScore);
		}            
	}
}
