/*
 * Shows a loading menu and loads the requested scene, except when the game scene is already
 * showing the same scenery; in that case the level restarts in place.
 */
using ParkingGame.Gameplay;

namespace ParkingGame.Levels
{
	public class LevelLoader
	{
		#region Methods
		
		public static void LoadLevel(string levelName)
		{
			MenuManager.Instance.CloseMenu("BackgroundMenu", false);
			MenuManager.Instance.CloseMenu("EndGameMenuMulti", false);
			MenuManager.Instance.OpenMenu("Loading", false);
			
			// try to just reload current level if player asks to load level while already being on this level
			if (GameManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && levelName == UnitySceneManager.GameSceneName)
			{
				string newLevelSceneName;
				GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName(Settings.GameSettings.Instance.levelSettings.GameMode, Settings.GameSettings.Instance.levelSettings.LevelName, out newLevelSceneName);

				string oldLevelSceneName;
				GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName(Settings.GameSettings.Instance.loadedLevelSettings.GameMode, Settings.GameSettings.Instance.loadedLevelSettings.LevelName, out oldLevelSceneName);

				// If either scenery name is missing or the two differ, the code falls through to a
				// full scene load.
				if (!string.IsNullOrEmpty(newLevelSceneName) && newLevelSceneName == oldLevelSceneName)
				{
					GameManager.Instance.LoadLevel();

					// Pops every open menu until none remains, including the loading menu opened
					// above.
					while (MenuManager.Instance.CurrentMenu != null)
					{
						MenuManager.Instance.GoBack(false);
					}

					return;
				}
			}

			// This is reached for any other scene name, and when the requested scenery differs
			// from the one already loaded.
			UnitySceneManager.LoadUnityScene(levelName);
		}

		#endregion
	}
}
