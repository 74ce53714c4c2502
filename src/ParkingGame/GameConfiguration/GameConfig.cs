using System.Text.Json;

namespace ParkingGame.GameConfiguration
{
	public class GameConfig
	{
		/// <summary>
		/// Modes in the order the player meets them.
		/// </summary>
		public GameMode[] GameModeOrder;

		/// <summary>
		/// Same precedence as LevelSettings: the level's own scenery, then the mode's. False when
		/// the config names none.
		/// </summary>
		public bool TryGetSceneryName(GameMode mode, string levelName, out string sceneryName)
		{
			ModeLevelConfig levelConfig = GameConfigDataManager.Instance.GetLevelConfig(mode, levelName);
			GameModeConfig modeConfig = GameConfigDataManager.Instance.GetModeConfig(mode);
			sceneryName = levelConfig != null && !string.IsNullOrEmpty(levelConfig.SceneryName) ? levelConfig.SceneryName : (modeConfig != null ? modeConfig.SceneryName : null);
			return !string.IsNullOrEmpty(sceneryName);
		}

		/// <summary>
		/// A level's parameter from its mode config: whole numbers come as int, anything else as
		/// its text.
		/// </summary>
		public bool TryGetCustomParameter(GameMode mode, string levelName, string parameterName, out object value)
		{
			value = null;
			ModeLevelConfig levelConfig = GameConfigDataManager.Instance.GetLevelConfig(mode, levelName);
			JsonElement element;
			if (levelConfig == null || levelConfig.Parameters == null || !levelConfig.Parameters.TryGetValue(parameterName, out element))
			{
				return false;
			}
			int number;
			if (element.ValueKind == JsonValueKind.Number && element.TryGetInt32(out number))
			{
				value = number;
			}
			else
			{
				value = element.ToString();
			}
			return true;
		}
	}
}
