/*
 * Creates one shared instance on first use, which loads the mode-to-level-names table once; the
 * order within each list gives the level indexes used by scoring and unlocking.
 */
using System.Collections.Generic;
using ParkingGame.GameConfiguration;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Level lists by mode, from Resources/Levels/LevelList.
	/// </summary>
	public class LevelDataManager
	{
		private static LevelDataManager instance;

		private readonly Dictionary<GameMode, string[]> levelLists = GameConfigDataManager.Load<Dictionary<GameMode, string[]>>("Levels/LevelList");

		public static LevelDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelDataManager();
				}
				return instance;
			}
		}

		public string[] GetLevelList(GameMode mode)
		{
			string[] levels;
			// A mode missing from the table returns null.
			levelLists.TryGetValue(mode, out levels);
			return levels;
		}
	}
}
