/*
 * Tests the game's windows in two ways. Run feeds newline-joined host actions to a separate
 * example process from a fresh MenuStart folder and checks what it prints. The other tests drive
 * this process's game directly, after Screen has put it in the menu, set the network reachable and
 * hidden every window; they read objects found by EngineHost.FindAny. In-process tests share the
 * game's static state with each other and with other classes' in-process tests, and the assembly's
 * disabled parallelization keeps them from overlapping.
 */
using AMPWF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WindowsTests
    {
        /// <summary>
        /// Reachability is set back to a LAN connection on each use, since
        /// ChallengeScreenTabsAndGold leaves the in-process game offline.
        /// </summary>
        static ScreenControl Screen()
        {
            TestGame.StartInMenu();
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            ScreenControl.Instance.HideAllWindows();
            return ScreenControl.Instance;
        }

        static string Text(string name)
        {
            // The named object needs a Text component; otherwise GetComponent gives null and
            // reading text throws.
            return EngineHost.FindAny(name).GetComponent<Text>().text;
        }

        static bool Shown(string name)
        {
            return EngineHost.FindAny(name).activeInHierarchy;
        }

        static bool Selected(string tab)
        {
            // Reads the active state of the tab's child named "Selected"; a tab without that child
            // makes Find return null.
            return EngineHost.FindAny(tab).transform.Find("Selected").gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Runs the example from the main menu.
        /// </summary>
        static string Run(params string[] actions)
        {
            return TestGame.Run(string.Join("\n", actions), TestGame.MenuStart());
        }

        const string Career = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01";

        /// <summary>
        /// Opens multiplayer and inspects the battle list after 2 frames.
        /// </summary>
        const string Battles = "click MultiplayerMenuButton Button.Press\nframes 2\ninspect Battles";

        /// <summary>
        /// On the battle screen, offline, cancelling the listed battle offers to close multiplayer ("CloseMP"): back to the map.
        /// </summary>
        internal const string CloseMultiplayerOffline = "offline\nclick BattleWindow BattleWindowView.CancelBattleButton 1\n"
            + "inspect PopupText\nclick PopupWindow PopupWindowControl.BackButton\nframes 10\nonline";

        [Fact]
        public void RandomBattleIsPlayedListedThenCancelled()
        {
            // A random level01 battle is played to the route's end (3.70 s) and listed as waiting.
            // Offline, cancelling it shows the connection error and leads back to the map. Online
            // again, cancelling asks for confirmation, and OK empties the list.
            var output = Run(Career, "click CareerWindow CareerWindowControl.BackButton", "click MultiplayerMenuButton Button.Press",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton", "frames 10", "click GameManager GameManager.StartGame",
                "car speed 10", "frames 70", "key Escape", "frames 10", "click MenuManager MenuManager.OpenMenu MainMenu true", Battles,
                CloseMultiplayerOffline, Battles, "click BattleWindow BattleWindowView.CancelBattleButton 1", "inspect PopupText",
                "click PopupWindow PopupWindowControl.OkButton", "frames 1", "inspect Battles");
            Assert.Contains("isChallenged = False, category = Classic_level01", output);
            Assert.Contains("text=1. Classic_level01 vs ?, you 00:03.70: WAITING FOR OPPONENT\n> offline", output);
            Assert.Contains("text=Internet connection unavailable. Check your connection.", output);
            Assert.Contains("HANDLE BACK TO MAP SCREEN EVENT", output);
            Assert.Contains("WAITING FOR OPPONENT\n> click BattleWindow BattleWindowView.CancelBattleButton 1", output);
            Assert.Contains("text=Cancel battle?", output);
            Assert.EndsWith("text=NO BATTLES\n", output);
        }

        [Fact]
        public void LoadingWindowBlocksTouchesInGameWhileHighscoresLoad()
        {
            // Opening highscores blocks touches once and unblocks them; after 2 frames the loading
            // window is gone.
            var output = Run("click MultiplayerMenuButton Button.Press", "frames 2", "click BattleWindow BattleWindowControl.HighscoresButton", "frames 2",
                "inspect Highscores", "inspect LoadingWindow");
            Assert.Contains("AMPWF Block Touches 1\nAMPWF Unblock Touches 0\n", output);
            Assert.Contains("Highscores: active True", output);
            Assert.Contains("LoadingWindow: active False", output);
        }

        [Fact]
        public void OfflineBattleScreenShowsNoConnectionAndTheRequestError()
        {
            // The game goes offline before the battle screen opens, so its first request fails.
            var output = Run("offline", "click MultiplayerMenuButton Button.Press", "frames 2", "inspect NoConnection", "inspect RequestError");
            Assert.Contains("NoConnection: active True", output);
            Assert.Contains("RequestError: active True", output);
        }

        [Fact]
        public void ChooseAvatarShowsTheStatsOfItsUpgradeLevel()
        {
            const string upgrade = "click ChooseAvatarWindow ChooseAvatarWindowControl.UpgradeForAdButton";
            // Three ad upgrades take the Pickup to level 4.
            var output = Run(Career, "click CareerWindow CareerWindowControl.GoldButton", upgrade, upgrade, upgrade, "inspect Stats");
            Assert.Contains("VIDEO_AD_SUCCESS_UPGRADE_VEHICLE", output);
            Assert.Contains("Pickup LEVEL 4: ACCELERATION 6, HANDLING 7, TOP SPEED 6", output);
        }

        /// <summary>
        /// Back from the background, the shown battle screen's highscores load again (touches blocked meanwhile); once it is closed, nothing.
        /// </summary>
        [Fact]
        public void BackFromBackgroundRefreshesOnlyAShownWindow()
        {
            // Goes to the background and back, then allows 2 frames.
            const string background = "pause\nresume\nframes 2";
            var output = Run("click MultiplayerMenuButton Button.Press", "frames 2", "click BattleWindow BattleWindowControl.HighscoresButton", "frames 2",
                background, "click BattleWindow BattleWindowControl.BackButton", "frames 2", background);
            // Only the first resume, with highscores shown, blocks touches. After Back closes the
            // screen, the output ends at the frames line with nothing printed.
            Assert.Contains("> resume\n> frames 2\nAMPWF Block Touches 1\n", output);
            Assert.EndsWith("> resume\n> frames 2\n", output);
        }

        /// <summary>
        /// The battle screen refreshes itself 30 s after its last update (offline, the refresh fails), logged out without fetching friends.
        /// </summary>
        [Fact]
        public void AutoRefreshRestartsOnEveryUpdateAndNeverFetchesFriendsLoggedOut()
        {
            // At 0.1 s a frame, 152 frames after the manual refresh stay under 30 s, so no error
            // shows yet. 160 more frames cross that mark, and the refresh, now offline, fails.
            var output = Run("click MultiplayerMenuButton Button.Press", "frames 200", "click BattleWindow BattleWindowControl.RefreshButton", "frames 2",
                "offline", "frames 150", "inspect RequestError", "frames 160", "inspect RequestError");
            Assert.Equal("False True", MenusTests.Shown(output, "RequestError"));
            Assert.DoesNotContain("Block Touches", output);
        }

        [Fact]
        public void BuyRetriesTakesCoinsOnlyWhenEnough()
        {
            // In-process, so the retries counter, static and shared with earlier tests, is
            // compared with its value at the start; failures are counted through the window's
            // callback.
            var window = Screen().buyRetriesWindowControl;
            int failed = 0;
            window.setOnFailedEvent(() => failed++);
            window.Show();
            Assert.Equal("5x RETRY", Text("RetriesLabel"));
            // 1000 coins buy 5 retries for 300, leaving 700.
            IAP.StoreManager.Instance.SetCurrencyCount(1000);
            int retries = AMPWFStatistics.retries;
            window.MainButton();
            Assert.Equal(retries + 5, AMPWFStatistics.retries);
            Assert.Equal(700, IAP.StoreManager.Instance.CurrencyCount);
            // 100 coins are too few: the retries stay, and the failure callback runs once.
            IAP.StoreManager.Instance.SetCurrencyCount(100);
            window.MainButton();
            Assert.Equal(retries + 5, AMPWFStatistics.retries);
            Assert.Equal(1, failed);
            window.CloseButton();
        }

        [Fact]
        public void ChallengeScreenTabsAndGold()
        {
            Screen();
            TestGame.Do(Career);
            // While logged out, the Friends tab still selects itself and shows the login popup.
            TestGame.Do("click FriendsTab CareerTab.Click");
            Assert.True(Selected("FriendsTab"));
            Assert.False(Selected("GlobalTab"));
            Assert.True(Shown("LoginPopup"));
            TestGame.Do("click GlobalTab CareerTab.Click");
            Assert.True(Selected("GlobalTab"));

            TestGame.Do("click CareerWindow CareerWindowControl.GoldButton");
            Assert.False(Shown("CareerWindow"));
            Assert.Equal("GOLD CHALLENGE", Text("TopLine"));
            TestGame.Do("click ChooseAvatarWindow ChooseAvatarWindowControl.BackButton");

            // Offline, the challenge screen shows its single-player panel without the multiplayer
            // button; Escape and 5 frames then leave it.
            TestGame.Do("offline");
            TestGame.Do(Career);
            Assert.True(Shown("Single"));
            Assert.False(Shown("MultiplayerButton"));
            TestGame.Do("key Escape");
            TestGame.Frames(5);
        }

        /// <summary>
        /// The cloud popup, opened by the first coins spent in review, closes by its OK button and brings back the avatar window
        /// that the vehicle's purchase had already hidden, and the bought vehicle plays the challenge.
        /// </summary>
        [Fact]
        public void CloudInfoOkBringsTheAvatarWindowBack()
        {
            const string avatar = "click ChooseAvatarWindow ChooseAvatarWindowControl.";
            // With IN_REVIEW and 1000 coins, buying the Van through the rent popup is the first
            // spending. The cloud popup therefore opens while the avatar window is hidden.
            var output = TestGame.Run(string.Join("\n", Career, "click CareerWindow CareerWindowControl.GoldButton", avatar + "SelectAvatar Van",
                avatar + "PlayButton", avatar + "RentPopupBuyForCoinsButton", "click CommonEnoughCurrencyBuy Button.Press", "frames 1", "inspect ChooseAvatarWindow",
                "click CloudInfoOk Button.Press", "frames 5", "inspect CloudInfo", "inspect ChooseAvatarWindow", avatar + "PlayButton", "frames 5",
                "click GameManager GameManager.StartGame"), TestGame.MenuStart(1000, ", \"IN_REVIEW\": true"));
            Assert.Equal("False True", MenusTests.Shown(output, "ChooseAvatarWindow"));
            Assert.Contains("CloudInfo: active False", output);
            Assert.Contains("Vehicle=Van, Level=1, GameMode_Level=Classic_level01, GameplayType=SinglePlayerChallenge_Gold}", output);
        }

        [Fact]
        public void ManualRankingsSwitchKeepsThePlayersPanel()
        {
            // Single is hidden when the screen first opens. It is shown when the screen is opened
            // again after switching to Rankings and back to SinglePlayer.
            var output = Run(Career, "inspect Single", "click CareerWindow CareerWindowControl.RankingsButton", "click CareerWindow CareerWindowControl.SinglePlayerButton",
                "click CareerWindow CareerWindowControl.BackButton", Career, "inspect Single");
            Assert.Equal("False True", MenusTests.Shown(output, "Single"));
        }
    }
}
