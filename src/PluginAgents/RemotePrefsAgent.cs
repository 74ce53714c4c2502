using UnityEngine;

namespace PluginAgents
{
	/// <summary>
	/// Preferences shared with the plugin layer; kept in PlayerPrefs under the same keys and saved at once.
	/// </summary>
	public static class RemotePrefsAgent
	{
		public static int GetInt(string key)
		{
			return PlayerPrefs.GetInt(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}
}
