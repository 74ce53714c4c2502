using System.Linq;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Adds a closed MenuWindow named <paramref name="name"/> under the scene's MenuManager.
        /// </summary>
        public static GameObject Menu(GameObject root, string name, bool popup = false)
        {
            var menu = new GameObject(name);
            menu.SetActive(false);
            menu.transform.SetParent(root.transform.Find("MenuManager"));
            menu.AddComponent<MenuWindow>().isPopup = popup;
            return menu;
        }

        /// <summary>
        /// Adds a Button named <paramref name="name"/> in <paramref name="menu"/> with the command T.
        /// </summary>
        static GameObject MenuButton<T>(GameObject menu, string name) where T : ButtonCommand
        {
            var button = Child(menu, name);
            button.AddComponent<Button>();
            button.AddComponent<T>();
            return button;
        }

        /// <summary>
        /// A Button whose press runs action, as a Unity button's OnClick set in the scene does.
        /// </summary>
        static GameObject SceneButton(GameObject menu, string name, System.Action action)
        {
            var button = Child(menu, name);
            button.AddComponent<Button>().Pressed += b => action();
            return button;
        }

        /// <summary>
        /// The share, rate and more-games buttons of a menu.
        /// </summary>
        static void SocialButtons(GameObject menu)
        {
            SceneButton(menu, "ShareButton", PluginAgents.SocialAgent.Share);
            SceneButton(menu, "RateButton", PluginAgents.SocialAgent.RateThisApp);
            SceneButton(menu, "MoreGamesButton", AdManager.OpenMoreGames);
        }

        static void Menus(GameObject root, string startMenuName)
        {
            Child(root, "MenuManager").AddComponent<MenuManager>().startMenuName = startMenuName;
            Child(root, "BackButtonHandler").AddComponent<BackButtonHandler>();
            Menu(root, "Loading");
            // The menu key opens Settings over any menu: a popup, which back closes.
            MenuButton<MenuBackCommand>(Menu(root, "Settings", true), "SettingsBack");
            Menu(root, "GameMode");
            // The store: unlimited chances and the currency packs, a button each.
            var shop = Menu(root, "Shop");
            foreach (IAP.IAPItemID item in IAP.IAPStoreData.currencyPacks.Keys.Prepend(IAP.IAPItemID.iap_unlimited_chances))
            {
                MenuButton<PurchaseIAPCommand>(shop, "Button_" + item).GetComponent<PurchaseIAPCommand>().itemID = item;
            }
        }

        static void MenusMenu(GameObject root)
        {
            Menus(root, "MainMenu");
            var main = Menu(root, "MainMenu");
            SocialButtons(main);
            SceneButton(main, "MultiplayerMenuButton", PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.StartMultiplayerGame);
            // A button a mode: the level list opens at once over the main menu, then the mode is chosen (logged as its play button).
            foreach (GameMode mode in GameConfigDataManager.Instance.Config.GameModeOrder)
            {
                SceneButton(main, "Play" + mode, () => MenuManager.Instance.OpenMenu("Levels", false)).AddComponent<SetGameModeCommand>().gameMode = mode;
            }
            Menu(root, "Levels");
            MenuButton<MenuBackCommand>(Menu(root, "LevelsMap"), "LevelsMapBack");
            Menu(root, "LevelsMapObscurer", true);
            MenuButton<MenuBackCommand>(Menu(root, "CloudInfo", true), "CloudInfoOk");

            // The map's help shows each time the map opens until its OK button is pressed.
            var help = Menu(root, "LevelsMapHelp", true);
            var ok = MenuButton<SetPrefIntCommand>(help, "LevelsMapHelpOk");
            ok.GetComponent<SetPrefIntCommand>().pref = PrefNamesInt.WasLevelsMapHelpShown;
            ok.GetComponent<SetPrefIntCommand>().intValue = 1;
            ok.AddComponent<MenuBackCommand>();
            var trigger = Child(root, "LevelsMapHelpTrigger").AddComponent<ShowMenuIfPref>();
            trigger.triggerMenuName = "LevelsMap";
            trigger.menuToShowName = "LevelsMapHelp";
            trigger.pref = PrefNamesInt.WasLevelsMapHelpShown;
        }

        static void MenusGame(GameObject root)
        {
            Menus(root, null);
            // The game-mode menu (a restart in another mode) opens from the pause menu, the store from the end screen;
            // the pause menu also leaves the level for the menu.
            var pause = Menu(root, "PauseMenu");
            MenuButton<MenuBackCommand>(pause, "PauseBack");
            SceneButton(pause, "HomeButton", () => ParkingGame.Levels.LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName));
            SceneButton(pause, "GameModeButton", () => MenuManager.Instance.OpenMenu("GameMode"));
            // Its buttons restart in a mode: they choose the mode and its first level, then play it.
            var gameMode = root.transform.Find("MenuManager").Find("GameMode").gameObject;
            foreach (GameMode mode in GameConfigDataManager.Instance.Config.GameModeOrder)
            {
                var play = MenuButton<SetGameModeCommand>(gameMode, "Play" + mode);
                play.GetComponent<SetGameModeCommand>().gameMode = mode;
                play.AddComponent<SetLevelNameCommand>().levelName = LevelDataManager.Instance.GetLevelList(mode)[0];
                play.AddComponent<PlayLevelCommand>();
            }
            Menu(root, "BackgroundMenu", true);
            var end = Menu(root, "EndGameMenuMulti");
            SocialButtons(end);
            SceneButton(end, "ShopButton", () => MenuManager.Instance.OpenMenu("Shop"));
            Menu(root, "RatePopup", true);
        }
    }
}
