/*
 * Holds the choices for one level session (gameplay type, mode, difficulty, vehicle, challenge,
 * level and scenery), and four of its seven property setters raise a typed event. Setting the mode
 * reloads that mode's configuration through the shared GameConfigDataManager singleton. The
 * scenery getter reads from that loaded configuration, so its result depends on the mode loaded
 * last and on the level name. The copy constructor assigns fields directly, raising no events and
 * loading no configuration.
 */
using System;
using Garage;

namespace Settings
{
	[Serializable]
	public class LevelSettings
	{
		private GameplayType gameplayType;

		private GameMode gameMode;

		private GameDifficulty gameDifficulty;

		private VehicleType vehicleType;

		private SinglePlayerChallangeType singlePlayerChallengeType;

		/// <summary>
		/// Used as the key into the mode's per-level configuration when the scenery is resolved.
		/// </summary>
		private string levelName = "level01";

		/// <summary>
		/// Only a fallback: the SceneryName getter returns this value only when the loaded mode
		/// configuration supplies no non-empty scenery.
		/// </summary>
		private string sceneryName = string.Empty;

		public GameplayType GameplayType
		{
			get
			{
				return this.gameplayType;
			}
			set
			{
				this.gameplayType = value;
				this.OnGameplayTypeChanged(this.gameplayType);
			}
		}

		public string LevelName
		{
			get
			{
				return this.levelName;
			}
			set
			{
				this.levelName = value;
				this.OnSettingChanged();
			}
		}

		public string SceneryName
		{
			get
			{
				return this.GetSceneryName();
			}
			set
			{
				this.sceneryName = value;
				this.OnSettingChanged();
			}
		}

		public GameMode GameMode
		{
			get
			{
				return this.gameMode;
			}
			set
			{
				this.gameMode = value;
				// The configuration is loaded before GameModeChanged fires, so handlers that read
				// SceneryName already see the new mode's data.
				ParkingGame.GameConfiguration.GameConfigDataManager.Instance.LoadGameModeConfig(this.gameMode);
				this.OnGameModeChanged(value);
				this.OnSettingChanged();
			}
		}

		public VehicleType VehicleType
		{
			get
			{
				return this.GetVehicleType();
			}
			set
			{
				this.vehicleType = value;
				this.OnVehicleTypeChanged(value);
				this.OnSettingChanged();
			}
		}

		public GameDifficulty GameDifficulty
		{
			get
			{
				return this.gameDifficulty;
			}
			set
			{
				this.gameDifficulty = value;
				this.OnGameDifficultyChanged(value);
				this.OnSettingChanged();
			}
		}

		public SinglePlayerChallangeType SinglePlayerChallengeType
		{
			get
			{
				return this.singlePlayerChallengeType;
			}
			set
			{
				this.singlePlayerChallengeType = value;
				this.OnSettingChanged();
			}
		}

		public LevelSettings()
		{
			this.gameDifficulty = GameDifficulty.Normal;
			// The fields start at the enum's zero value. If zero is not a declared member, the
			// first value from Enum.GetValues is used instead; for example, with members 1 and 2
			// the field becomes 1.
			if (!Enum.IsDefined(typeof(VehicleType), this.vehicleType))
			{
				this.vehicleType = this.GetFirstDefinedEnum<VehicleType>();
			}
			if (!Enum.IsDefined(typeof(GameMode), this.gameMode))
			{
				this.gameMode = this.GetFirstDefinedEnum<GameMode>();
			}
			// Loads the starting mode's configuration so that SceneryName has a ModeConfig to
			// read.
			ParkingGame.GameConfiguration.GameConfigDataManager.Instance.LoadGameModeConfig(this.gameMode);
		}

		/// <summary>
		/// The configuration that stays loaded is whichever mode was loaded last, not necessarily
		/// this copy's mode.
		/// </summary>
		public LevelSettings(LevelSettings levelSettings)
		{
			this.levelName = levelSettings.levelName;
			this.sceneryName = levelSettings.sceneryName;
			this.vehicleType = levelSettings.vehicleType;
			this.gameMode = levelSettings.gameMode;
			this.gameDifficulty = levelSettings.gameDifficulty;
			this.singlePlayerChallengeType = levelSettings.singlePlayerChallengeType;
			this.gameplayType = levelSettings.gameplayType;
		}

		/// <summary>
		/// The lookup order is the per-level scenery for LevelName, then the mode-wide scenery,
		/// then the stored field. A null or empty string at either configuration step falls through
		/// to the next step.
		/// </summary>
		private string GetSceneryName()
		{
			ParkingGame.GameConfiguration.GameModeConfig modeConfig = ParkingGame.GameConfiguration.GameConfigDataManager.Instance.ModeConfig;
			if (modeConfig != null)
			{
				ParkingGame.GameConfiguration.ModeLevelConfig modeLevelConfig;
				if (modeConfig.LevelsConfig != null && modeConfig.LevelsConfig.TryGetValue(this.LevelName, out modeLevelConfig) && !string.IsNullOrEmpty(modeLevelConfig.SceneryName))
				{
					return modeLevelConfig.SceneryName;
				}
				if (!string.IsNullOrEmpty(modeConfig.SceneryName))
				{
					return modeConfig.SceneryName;
				}
			}
			return this.sceneryName;
		}

		private VehicleType GetVehicleType()
		{
			return this.vehicleType;
		}

		private T GetFirstDefinedEnum<T>() where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}
			Array values = Enum.GetValues(typeof(T));
			if (values.Length > 0)
			{
				return (T)values.GetValue(0);
			}
			// Reached only for an enum with no members, giving its zero value.
			return default(T);
		}

		public bool IsModeSandbox()
		{
			// The name match is case-sensitive. Any mode whose value is at or above Sandbox
			// counts: with Sandbox = 3, mode 4 returns true.
			return Enum.IsDefined(typeof(GameMode), "Sandbox") && this.GameMode >= (GameMode)Enum.Parse(typeof(GameMode), "Sandbox");
		}

		public event Action<GameplayType> GameplayTypeChanged;

		private void OnGameplayTypeChanged(GameplayType gameType)
		{
			// The null check lets the setters run when there are no subscribers.
			if (this.GameplayTypeChanged != null)
			{
				this.GameplayTypeChanged(gameType);
			}
		}

		public event Action<GameMode> GameModeChanged;

		private void OnGameModeChanged(GameMode gameMode)
		{
			if (this.GameModeChanged != null)
			{
				this.GameModeChanged(gameMode);
			}
		}

		public event Action<VehicleType> VehicleTypeChanged;

		private void OnVehicleTypeChanged(VehicleType vehicleType)
		{
			if (this.VehicleTypeChanged != null)
			{
				this.VehicleTypeChanged(vehicleType);
			}
		}

		public event Action<GameDifficulty> GameDifficultyChanged;

		private void OnGameDifficultyChanged(GameDifficulty gameDifficulty)
		{
			if (this.GameDifficultyChanged != null)
			{
				this.GameDifficultyChanged(gameDifficulty);
			}
		}

		private void OnSettingChanged()
		{
		}
	}
}
