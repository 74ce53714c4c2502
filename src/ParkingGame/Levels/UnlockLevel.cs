using System;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// The popup that offers to unlock a locked level; it sits on the menu named menuName.
	/// </summary>
	public class UnlockLevel : MonoBehaviour
	{
		public static UnlockLevel Instance { get; private set; }

		public string menuName = "UnlockPopup";

		/// <summary>
		/// Number (1-based) of the level the popup offers in the chosen mode.
		/// </summary>
		public int LevelID { get; private set; }

		void Awake()
		{
			Instance = this;
			VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCompleted;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCompleted;
		}

		/// <summary>
		/// Opens the popup for a locked level.
		/// </summary>
		public void Open(int levelID)
		{
			LevelID = levelID;
			MenuManager.Instance.OpenMenu(menuName);
		}

		/// <summary>
		/// A level button's press, after it has chosen the level: a Locked level (in the chosen mode,
		/// difficulty and vehicle) opens this popup, any other is played as a single player level.
		/// </summary>
		public void PlayChosenLevel()
		{
			LevelSettings settings = GameSettings.Instance.levelSettings;
			int index = Array.IndexOf(LevelDataManager.Instance.GetLevelList(settings.GameMode), settings.LevelName);
			if (LevelScoreDataManager.Instance.LoadModeScores(settings.GameMode, settings.GameDifficulty, settings.VehicleType)[index].LevelState == LevelState.Locked)
			{
				Open(index + 1);
				return;
			}
			settings.GameplayType = GameplayType.SinglePlayer;
			LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
		}

		/// <summary>
		/// The popup's button: a video ad watched to its end unlocks the level in the chosen mode.
		/// </summary>
		public void UnlockWithVideoAd()
		{
			if (VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL))
			{
				VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL);
			}
		}

		/// <summary>
		/// Only an unlock ad unlocks (the crash ad completes through the same event); the unlocked level then plays.
		/// </summary>
		void HandleVideoAdCompleted(VideoAdRequest.VideoAdVariant variant)
		{
			if (variant != VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL)
			{
				return;
			}
			LevelSettings settings = GameSettings.Instance.levelSettings;
			LevelScoreDataManager.Instance.UnlockLevel(settings.GameMode, settings.GameDifficulty, settings.VehicleType, LevelID - 1);
			MenuManager.Instance.CloseMenu(menuName);
			settings.LevelName = LevelDataManager.Instance.GetLevelList(settings.GameMode)[LevelID - 1];
			PlayChosenLevel();
		}
	}
}
