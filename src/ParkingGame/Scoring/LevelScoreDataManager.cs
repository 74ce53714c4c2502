using System;
using System.Collections.Generic;
using DataManagement;
using Garage;
using ParkingGame.Levels;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Level results, one document per mode, difficulty and vehicle (Scores/Mode_Difficulty_Vehicle).
	/// </summary>
	public class LevelScoreDataManager : DocsDataManager
	{
		private const string directoryPath = "Scores/";

		private static LevelScoreDataManager instance;

		public static LevelScoreDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelScoreDataManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Raised with the mode, difficulty, vehicle and index of a level that was locked.
		/// </summary>
		public event Action<GameMode, GameDifficulty, VehicleType, int> LevelUnlocked;

		/// <summary>
		/// One entry for each level of the mode's list, in that order. A level never saved is
		/// Unlocked when it is the first, Locked otherwise.
		/// </summary>
		public List<LevelScoreData> LoadModeScores(GameMode mode, GameDifficulty difficulty, VehicleType vehicle)
		{
			List<LevelScoreData> saved = LoadData<List<LevelScoreData>>(FilePath(mode, difficulty, vehicle)) ?? new List<LevelScoreData>();
			string[] levels = LevelDataManager.Instance.GetLevelList(mode);
			List<LevelScoreData> scores = new List<LevelScoreData>();
			for (int i = 0; i < levels.Length; i++)
			{
				scores.Add(saved.Find(x => x.LevelName == levels[i]) ?? new LevelScoreData { LevelName = levels[i], LevelState = i == 0 ? LevelState.Unlocked : LevelState.Locked });
			}
			return scores;
		}

		/// <summary>
		/// Keeps the best score and star count. A run with stars (a success) marks the level Done
		/// and unlocks the next one; a failed first try marks it NOT_DONE.
		/// </summary>
		public void SaveScore(GameMode mode, GameDifficulty difficulty, VehicleType vehicle, int levelIndex, IScore score)
		{
			List<LevelScoreData> scores = LoadModeScores(mode, difficulty, vehicle);
			LevelScoreData data = scores[levelIndex];
			data.ScoreBest = Math.Max(data.ScoreBest, score.finalScore);
			data.StarCount = Math.Max(data.StarCount, score.StarCount);
			if (score.StarCount > 0)
			{
				data.LevelState = LevelState.Done;
			}
			else if (data.LevelState == LevelState.Unlocked)
			{
				data.LevelState = LevelState.NOT_DONE;
			}
			Save(mode, difficulty, vehicle, scores);
			if (score.StarCount > 0 && levelIndex + 1 < scores.Count)
			{
				UnlockLevel(mode, difficulty, vehicle, levelIndex + 1);
			}
		}

		/// <summary>
		/// Makes a Locked level playable (Unlocked); other states stay.
		/// </summary>
		public void UnlockLevel(GameMode mode, GameDifficulty difficulty, VehicleType vehicle, int levelIndex)
		{
			List<LevelScoreData> scores = LoadModeScores(mode, difficulty, vehicle);
			if (scores[levelIndex].LevelState == LevelState.Locked)
			{
				scores[levelIndex].LevelState = LevelState.Unlocked;
				Save(mode, difficulty, vehicle, scores);
				OnLevelUnlocked(mode, difficulty, vehicle, levelIndex);
			}
		}

		private void Save(GameMode mode, GameDifficulty difficulty, VehicleType vehicle, List<LevelScoreData> scores)
		{
			SaveData(FilePath(mode, difficulty, vehicle), scores);
		}

		private static string FilePath(GameMode mode, GameDifficulty difficulty, VehicleType vehicle)
		{
			return directoryPath + mode + "_" + difficulty + "_" + vehicle;
		}

		private void OnLevelUnlocked(GameMode mode, GameDifficulty difficulty, VehicleType vehicle, int levelIndex)
		{
			if (LevelUnlocked != null)
			{
				LevelUnlocked(mode, difficulty, vehicle, levelIndex);
			}
		}
	}
}
