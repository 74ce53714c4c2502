/*
 * Adds the level-selection parts of both scenes and the game scene's play objects. Both LevelsMenu
 * and LevelsGame fill menus through LevelButtons, which finds an existing menu under root's
 * MenuManager, so the menu objects must already be built when these run. Each level appears once,
 * with the set of modes that list it.
 */
using System.Linq;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void LevelsMenu(GameObject root)
        {
            // The returned menu object is the parent for the badge, so the badge sits inside the
            // Levels menu.
            var levels = LevelButtons(root, "Levels");
            // Shown only while a single player challenge is chosen.
            var badge = new GameObject("ChallengeBadge");
            badge.transform.SetParent(levels.transform);
            badge.AddComponent<ShowElementWithGameplayType>().gameplayTypesEnabled = new[] { GameplayType.SinglePlayerChallenge };
        }

        static void LevelsGame(GameObject root)
        {
            var scenery = new GameObject("Scenery");
            scenery.transform.SetParent(root.transform);
            scenery.AddComponent<RuntimeBatching>();
            Child<GameStateRecorder>(root, "GameStateRecorder");
            Child<CrashHandling>(root, "CrashHandling");
            var manager = new GameObject("GameManager");
            manager.transform.SetParent(root.transform);
            manager.AddComponent<EndGameAnimation>();
            manager.AddComponent<GameManager>();
            Child<ShowElementAfterGameStarted>(root, "Hud");
            // This is the same component as Hud's, but with its flag cleared.
            Child<ShowElementAfterGameStarted>(root, "TapToStart").stateWithGameStarted = false;
            Menu(root, "ContinuePopup", true);
            LevelButtons(root, "EndGameMenuMulti");
        }

        /// <summary>
        /// One button a level name of the modes' level lists in that menu, shown while the chosen mode has that level:
        /// it chooses the level (SetLevelNameCommand), then plays it (PlayLevelCommand).
        /// </summary>
        static GameObject LevelButtons(GameObject root, string menuName)
        {
            // The named menu must already exist under MenuManager; this code only finds it and
            // never creates it.
            var menu = root.transform.Find("MenuManager").Find(menuName).gameObject;
            GameMode[] modes = GameConfigDataManager.Instance.Config.GameModeOrder;
            // Distinct gives one button per level across all modes: with levels A,B in one mode
            // and B,C in another, it makes three buttons, A, B and C.
            foreach (string level in modes.SelectMany(LevelDataManager.Instance.GetLevelList).Distinct())
            {
                var button = MenuButton<SetLevelNameCommand>(menu, "Button_" + level);
                button.GetComponent<SetLevelNameCommand>().levelName = level;
                button.AddComponent<PlayLevelCommand>();
                // The per-level lookup gives each button the modes that contain that level, so B
                // above gets both modes.
                button.AddComponent<ShowElementWithGameMode>().gameModesEnabled = modes.Where(m => LevelDataManager.Instance.GetLevelList(m).Contains(level)).ToArray();
            }
            return menu;
        }

    }
}
