/*
 * Loads JSON config assets from Resources on demand. The game-wide config loads once, when the
 * shared instance is first created. Each mode's config loads the first time that mode is asked for
 * and is cached after that. Level lookups go through the mode config, and LoadGameModeConfig picks
 * one mode's config as the current one.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Reads the game config (Resources/GameConfig/GameConfig) and the per-mode configs
	/// (Resources/GameConfig/&lt;GameMode&gt;); a mode without a file has no config.
	/// </summary>
	public class GameConfigDataManager
	{
		private static GameConfigDataManager instance;

		private readonly Dictionary<GameMode, GameModeConfig> modeConfigs = new Dictionary<GameMode, GameModeConfig>();

		public static GameConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameConfigDataManager();
				}
				return instance;
			}
		}

		public GameConfig Config { get; private set; }

		/// <summary>
		/// Config of the mode last passed to LoadGameModeConfig.
		/// </summary>
		public GameModeConfig ModeConfig { get; private set; }

		private GameConfigDataManager()
		{
			Config = Load<GameConfig>("GameConfig/GameConfig");
		}

		public void LoadGameModeConfig(GameMode mode)
		{
			ModeConfig = GetModeConfig(mode);
		}

		internal GameModeConfig GetModeConfig(GameMode mode)
		{
			GameModeConfig config;
			if (!modeConfigs.TryGetValue(mode, out config))
			{
				config = Load<GameModeConfig>("GameConfig/" + mode);
				// A missing asset is cached as null too, so Resources is asked only once per mode.
				modeConfigs[mode] = config;
			}
			return config;
		}

		internal ModeLevelConfig GetLevelConfig(GameMode mode, string levelName)
		{
			GameModeConfig config = GetModeConfig(mode);
			ModeLevelConfig levelConfig = null;
			if (config != null && config.LevelsConfig != null)
			{
				// TryGetValue leaves levelConfig null when the level has no entry.
				config.LevelsConfig.TryGetValue(levelName, out levelConfig);
			}
			return levelConfig;
		}

		internal static T Load<T>(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);
			// A missing asset yields default(T), which is null for classes, instead of a parse
			// error.
			return asset == null ? default(T) : JsonSerializer.Deserialize<T>(asset.text, DataManagement.DocsDataManager.JsonOptions);
		}
	}
}
