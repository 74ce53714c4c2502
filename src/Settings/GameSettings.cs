using System;
using System.Globalization;
using UnityEngine;

namespace Settings
{
	public class GameSettings
	{
		private const string lastActiveKey = "LastActive";

		private static GameSettings instance;

		public static GameSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameSettings();
				}
				return instance;
			}
		}

		/// <summary>
		/// The level the player chooses; menus and commands write here.
		/// </summary>
		public LevelSettings levelSettings = new LevelSettings();

		/// <summary>
		/// Copy of levelSettings taken when the game scene last loaded a level.
		/// </summary>
		public LevelSettings loadedLevelSettings;

		/// <summary>
		/// Kept in PlayerPrefs (round-trip text), so it lasts across runs. Never set reads as DateTime.MinValue.
		/// </summary>
		public DateTime LastActive
		{
			get
			{
				return PlayerPrefs.HasKey(lastActiveKey) ? DateTime.Parse(PlayerPrefs.GetString(lastActiveKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : DateTime.MinValue;
			}
			set
			{
				PlayerPrefs.SetString(lastActiveKey, value.ToString("o"));
				PlayerPrefs.Save();
			}
		}
	}
}
