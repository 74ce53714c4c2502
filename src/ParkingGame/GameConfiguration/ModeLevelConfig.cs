using System.Collections.Generic;
using System.Text.Json;

namespace ParkingGame.GameConfiguration
{
	public class ModeLevelConfig
	{
		public string SceneryName;

		/// <summary>
		/// Time limits in seconds: a successful run gets one star, plus one for each limit its
		/// scored time is within.
		/// </summary>
		public float[] StarTimes;

		/// <summary>
		/// Custom parameters, e.g. "reward".
		/// </summary>
		public Dictionary<string, JsonElement> Parameters;
	}
}
