/*
 * Builds one persistent screen object holding several windows, from either scene. The first call
 * registers a label prefab, creates the object inactive, adds window controls and their named
 * child objects, assigns each control to a ScreenControl field, then activates the object. Any
 * later call returns at once while ScreenControl.Instance exists. The Children, Texts and Hidden
 * helpers create or deactivate named direct children, and Hidden only finds names that were
 * created before it runs.
 */
using AMPWF;
using AMPWF.LoadingScreen;
using AMPWF.ResultWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static void WindowsMenu(GameObject root)
        {
            Windows(root);
        }

        static void WindowsGame(GameObject root)
        {
            Windows(root);
        }

        /// <summary>
        /// The AMPWF screen with its windows, built once (ScreenControl keeps it across scene loads),
        /// closed so that every field is set before the components wake.
        /// </summary>
        static void Windows(GameObject root)
        {
            // The engine object's bool conversion treats a destroyed instance as absent, so the
            // build runs again only when no live ScreenControl remains.
            if (ScreenControl.Instance)
            {
                return;
            }
            // Each use of the registered builder creates a new label with its text and two
            // background children.
            EngineHost.RegisterPrefab("AMPWFResources/TruckerMissionLabel", () =>
            {
                var label = new GameObject("TruckerMissionLabel");
                Child<Text>(label, "MissionText");
                Child(label, "BlueBackground");
                Child(label, "YellowBackground");
                return label;
            });
            var ampwf = Child(root, "AMPWF");
            ampwf.SetActive(false);
            var screen = ampwf.AddComponent<ScreenControl>();
            ampwf.AddComponent<Client>();

            var battle = Child(ampwf, "BattleWindow");
            Child(Child(battle, "Popup"), "MissionLabel");
            Child<Text>(battle, "Battles");
            Child<Text>(battle, "Highscores");
            // The children are created before the next line hides them, because Hidden looks them
            // up by name and cannot find a child that does not exist yet.
            Children(battle, "NoConnection", "RequestError", "NewBattlePopup");
            Hidden(battle, "NoConnection", "RequestError", "NewBattlePopup");
            battle.AddComponent<BattleWindowView>();
            screen.battleWindowControl = battle.AddComponent<BattleWindowControl>();

            var careerWindow = Child(ampwf, "CareerWindow");
            // The chained assignment stores the control in both the screen's field and the local
            // variable used below.
            var career = screen.careerWindowControl = careerWindow.AddComponent<CareerWindowControl>();
            career.regularCareerWindowView = CareerView(careerWindow, "RegularCareerView");
            career.additiveCareerWindowView = CareerView(careerWindow, "AdditiveCareerView");
            career.globalTab = Tab(careerWindow, "GlobalTab");
            career.countryTab = Tab(careerWindow, "CountryTab");
            career.friendsTab = Tab(careerWindow, "FriendsTab");
            career.rewardPanel = Child<RewardSubview>(careerWindow, "RewardPanel");
            career.rewardPanel.gameObject.AddComponent<Text>();

            var retries = screen.buyRetriesWindowControl = Child<BuyRetriesWindowControl>(ampwf, "BuyRetriesWindow");
            retries.upgradeLabel = Child<Text>(retries.gameObject, "RetriesLabel");
            retries.costLabel = Child<Text>(retries.gameObject, "CostLabel");

            var avatar = screen.chooseAvatarWindowControl = Child<ChooseAvatarWindowControl>(ampwf, "ChooseAvatarWindow");
            // Only the avatar, popup and loading windows clear takesFullControl; the other windows
            // keep the field's default.
            avatar.takesFullControl = false;
            // A window's view is its own object: hidden under a menu, the window is not active.
            avatar.chooseAvatarWindowView = avatar.gameObject.AddComponent<ChooseAvatarWindowView>();
            // The view was added to the window's own object, so these texts are direct children of
            // ChooseAvatarWindow.
            Texts(avatar.chooseAvatarWindowView.gameObject, "TopLine", "TimeToBeat", "Stats", "RentPopup");

            var result = screen.resultWindowControl = Child<ResultWindowControl>(ampwf, "ResultWindow");
            result.resultWindowView = result.gameObject.AddComponent<ResultWindowView>();
            Texts(result.resultWindowView.gameObject, "ResultTitle", "ResultDetails");
            Child(result.resultWindowView.gameObject, "UpgradeProposition");

            var popup = screen.popupWindowControl = Child<PopupWindowControl>(ampwf, "PopupWindow");
            popup.takesFullControl = false;
            popup.messageText = Child<Text>(popup.gameObject, "PopupText");
            popup.okLabel = Child<Text>(popup.gameObject, "PopupOk");
            popup.backLabel = Child<Text>(popup.gameObject, "PopupBack");

            var loading = screen.loadingWindowControl = Child<LoadingWindowControl>(ampwf, "LoadingWindow");
            loading.takesFullControl = false;
            loading.loadingText = Child<Text>(loading.gameObject, "LoadingText");
            // By this point every window control has been assigned into screen.
            ampwf.SetActive(true);
        }

        /// <summary>
        /// This method is called twice under one window, and the rankings child is prefixed with
        /// the view's name (for example "RegularCareerViewRankings") so the two lists differ.
        /// </summary>
        static CareerWindowView CareerView(GameObject window, string name)
        {
            var view = Child<CareerWindowView>(window, name);
            var go = view.gameObject;
            Children(go, "Header", "Single", "RankingError", "MultiplayerButton");
            view.carrerRankingsList = Child<RankingsList>(go, name + "Rankings");
            view.carrerRankingsList.gameObject.AddComponent<Text>();
            view.loginPopup = Child(go, "LoginPopup");
            view.labels = Child(go, "Labels");
            view.inviteFriendsPopup = Child(go, "InviteFriendsPopup");
            view.noFriendsPopup = Child(go, "NoFriendsPopup");
            // This runs after all four objects exist, since Hidden finds them by name among direct
            // children.
            Hidden(go, "RankingError", "LoginPopup", "InviteFriendsPopup", "NoFriendsPopup");
            return view;
        }

        /// <summary>
        /// Each tab gets a "Selected" child.
        /// </summary>
        static CareerTab Tab(GameObject window, string name)
        {
            var tab = Child<CareerTab>(window, name);
            Child(tab.gameObject, "Selected");
            return tab;
        }

        static void Children(GameObject parent, params string[] names)
        {
            foreach (var name in names)
            {
                Child(parent, name);
            }
        }

        /// <summary>
        /// Each name must be a direct child of parent.
        /// </summary>
        static void Hidden(GameObject parent, params string[] names)
        {
            foreach (var name in names)
            {
                parent.transform.Find(name).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each name becomes a child object carrying a Text component.
        /// </summary>
        static void Texts(GameObject parent, params string[] names)
        {
            foreach (var name in names)
            {
                Child<Text>(parent, name);
            }
        }
    }
}
