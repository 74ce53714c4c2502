using ParkingGame.Gameplay;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void LevelsMenu(GameObject root)
        {
            // One button a level of the map: it chooses that level (SetLevelNameCommand).
            var levels = root.transform.Find("MenuManager").Find("Levels").gameObject;
            foreach (string level in new[] { "level01", "level02", "level03", "level04" })
            {
                MenuButton<SetLevelNameCommand>(levels, "Button_" + level).GetComponent<SetLevelNameCommand>().levelName = level;
            }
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
            Child<ShowElementAfterGameStarted>(root, "TapToStart").stateWithGameStarted = false;
            Menu(root, "ContinuePopup", true);
        }

    }
}
