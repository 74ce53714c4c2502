using UnityEngine;

namespace Example
{
    /// <summary>
    /// The game's two scenes, built in code as the engine would load them: each area adds the
    /// objects its components look up.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(UnitySceneManager.MenuSceneName, BuildMenuScene);
            EngineHost.RegisterScene(UnitySceneManager.GameSceneName, BuildGameScene);
        }

        static void BuildMenuScene()
        {
            // Unity builds a whole scene before any Awake runs, the start object's first.
            var root = new GameObject("MenuScene");
            root.SetActive(false);
            root.AddComponent<ApplicationInitialization>();
            MenusMenu(root);
            StoreMenu(root);
            LevelsMenu(root);
            StatsMenu(root);
            MultiplayerMenu(root);
            WindowsMenu(root);
            AnalyticsMenu(root);
            root.SetActive(true);
        }

        static void BuildGameScene()
        {
            var root = new GameObject("GameScene");
            root.SetActive(false);
            MenusGame(root);
            LevelsGame(root);
            StatsGame(root);
            MultiplayerGame(root);
            WindowsGame(root);
            AnalyticsGame(root);
            root.SetActive(true);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// A child of parent with a T (awake at once when parent is active, else when it opens).
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }
    }
}
