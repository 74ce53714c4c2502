using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
	public class GameModeConfig
	{
		/// <summary>
		/// Scenery of every level of the mode that names none itself.
		/// </summary>
		public string SceneryName;

		/// <summary>
		/// By level name.
		/// </summary>
		public Dictionary<string, ModeLevelConfig> LevelsConfig;
	}
}
