using AMPWF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WindowsTests
    {
        static ScreenControl Screen()
        {
            TestGame.StartInMenu();
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            ScreenControl.Instance.HideAllWindows();
            return ScreenControl.Instance;
        }

        static string Text(string name)
        {
            return EngineHost.FindAny(name).GetComponent<Text>().text;
        }

        static bool Shown(string name)
        {
            return EngineHost.FindAny(name).activeInHierarchy;
        }

        /// <summary>
        /// Runs the example from the main menu.
        /// </summary>
        static string Run(params string[] actions)
        {
            return TestGame.Run(string.Join("\n", actions), TestGame.MenuStart());
        }

        const string Career = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01";

        const string Battles = "click MultiplayerMenuButton Button.Press\nframes 2\ninspect Battles";

        /// <summary>
        /// On the battle screen, offline, cancelling the listed battle offers to close multiplayer ("CloseMP"): back to the map.
        /// </summary>
        internal const string CloseMultiplayerOffline = "offline\nclick BattleWindow BattleWindowView.CancelBattleButton 1\n"
            + "inspect PopupText\nclick PopupWindow PopupWindowControl.BackButton\nframes 10\nonline";

        [Fact]
        public void RandomBattleIsPlayedListedThenCancelled()
        {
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
            var output = Run("click MultiplayerMenuButton Button.Press", "frames 2", "click BattleWindow BattleWindowControl.HighscoresButton", "frames 2",
                "inspect Highscores", "inspect LoadingWindow");
            Assert.Contains("AMPWF Block Touches 1\nAMPWF Unblock Touches 0\n", output);
            Assert.Contains("Highscores: active True", output);
            Assert.Contains("LoadingWindow: active False", output);
        }

        [Fact]
        public void OfflineBattleScreenShowsNoConnectionAndTheRequestError()
        {
            var output = Run("offline", "click MultiplayerMenuButton Button.Press", "frames 2", "inspect NoConnection", "inspect RequestError");
            Assert.Contains("NoConnection: active True", output);
            Assert.Contains("RequestError: active True", output);
        }

        [Fact]
        public void ChooseAvatarShowsTheStatsOfItsUpgradeLevel()
        {
            const string upgrade = "click ChooseAvatarWindow ChooseAvatarWindowControl.UpgradeForAdButton";
            var output = Run(Career, "click CareerWindow CareerWindowControl.GoldButton", upgrade, upgrade, upgrade, "inspect Stats");
            Assert.Contains("VIDEO_AD_SUCCESS_UPGRADE_VEHICLE", output);
            Assert.Contains("Pickup LEVEL 4: ACCELERATION 6, HANDLING 7, TOP SPEED 6", output);
        }

        /// <summary>
        /// An open battle on the server (one never played, as after the app was killed) is left the
        /// player's turn by a challenge run of its level.
        /// </summary>
        [Fact]
        public void ChallengeRunLeavesTheOpenBattleOfItsLevelAlone()
        {
            Screen();
            var battle = MultiplayerServer.PlayRandomBattle("Classic_level01");
            foreach (var action in new[] { "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01",
                "click CareerWindow CareerWindowControl.BronzeButton", "click ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton", "frames 10",
                "click GameManager GameManager.StartGame", "car speed 10", "frames 40", "car speed 0", "frames 30" })
            {
                TestGame.Do(action);
            }
            Assert.Contains(MultiplayerServer.GetHighscores("Classic_level01", null), r => r.scoreText == "00:03.70");
            Assert.Null(battle.playerScore);
        }

        [Fact]
        public void BackFromBackgroundRefreshesOnlyAShownWindow()
        {
            var battles = Screen().battleWindowControl;
            int got = 0;
            Client.Instance.GotBattlesInfo += () => got++;
            TestGame.Do("resume");
            TestGame.Frames(1);
            Assert.Equal(0, got);
            battles.Show();
            TestGame.Frames(1);
            got = 0;
            TestGame.Do("resume");
            TestGame.Frames(1);
            // RefreshBattles asks twice.
            Assert.Equal(2, got);
        }

        [Fact]
        public void AutoRefreshRestartsOnEveryUpdate()
        {
            var battles = Screen().battleWindowControl;
            MultiplayerSettings.timeToAutoRefresh = 1;
            int got = 0;
            Client.Instance.GotBattlesInfo += () => got++;
            try
            {
                battles.Show();
                TestGame.Frames(6);
                got = 0;
                battles.UpdateBattles();
                TestGame.Frames(8);
                Assert.Equal(0, got);
                TestGame.Frames(4);
                Assert.Equal(2, got);
            }
            finally
            {
                MultiplayerSettings.timeToAutoRefresh = 30;
                battles.Hide();
            }
        }

        [Fact]
        public void LoggedOutRefreshNeverFetchesFriends()
        {
            var battles = Screen().battleWindowControl;
            battles.Show();
            TestGame.Frames(1);
            for (int i = 0; i < 6; i++)
            {
                battles.RefreshBattleScreen();
            }
            Assert.Equal(12, Client.Instance.requestQueue.Count);
            Assert.False(Shown("LoadingWindow"));
            TestGame.Frames(1);
        }

        [Fact]
        public void BuyRetriesTakesCoinsOnlyWhenEnough()
        {
            var window = Screen().buyRetriesWindowControl;
            int failed = 0;
            window.setOnFailedEvent(() => failed++);
            window.Show();
            Assert.Equal("5x RETRY", Text("RetriesLabel"));
            IAP.StoreManager.Instance.SetCurrencyCount(1000);
            int retries = AMPWFStatistics.retries;
            window.MainButton();
            Assert.Equal(retries + 5, AMPWFStatistics.retries);
            Assert.Equal(700, IAP.StoreManager.Instance.CurrencyCount);
            IAP.StoreManager.Instance.SetCurrencyCount(100);
            window.MainButton();
            Assert.Equal(retries + 5, AMPWFStatistics.retries);
            Assert.Equal(1, failed);
            window.CloseButton();
        }

        [Fact]
        public void ChallengeScreenTabsAndGold()
        {
            var screen = Screen();
            var career = screen.careerWindowControl;
            career.challengeModeScreenControl.Show("Classic_level01");
            career.friendsTab.Click();
            Assert.True(career.friendsTab.transform.Find("Selected").gameObject.activeSelf);
            Assert.False(career.globalTab.transform.Find("Selected").gameObject.activeSelf);
            Assert.True(Shown("LoginPopup"));
            career.globalTab.Click();
            Assert.True(career.globalTab.transform.Find("Selected").gameObject.activeSelf);

            career.GoldButton();
            Assert.False(Shown("CareerWindow"));
            Assert.Equal("GOLD CHALLENGE", Text("TopLine"));
            screen.chooseAvatarWindowControl.Hide();

            TestGame.Do("offline");
            career.challengeModeScreenControl.Show("Classic_level01");
            Assert.True(Shown("Single"));
            Assert.False(Shown("MultiplayerButton"));
            career.Hide();
        }

        /// <summary>
        /// The cloud popup, opened by the first coins spent in review, closes by its OK button and brings the avatar window back.
        /// </summary>
        [Fact]
        public void CloudInfoOkBringsTheAvatarWindowBack()
        {
            var output = TestGame.Run(string.Join("\n", Career, "click CareerWindow CareerWindowControl.GoldButton",
                "click ChooseAvatarWindow ChooseAvatarWindowControl.UpgradeForCoinsButton", "frames 1", "inspect ChooseAvatarWindow",
                "click CloudInfoOk Button.Press", "frames 5", "inspect CloudInfo", "inspect ChooseAvatarWindow"), TestGame.MenuStart(1000, ", \"IN_REVIEW\": true"));
            Assert.Equal("False True", MenusTests.Shown(output, "ChooseAvatarWindow"));
            Assert.Contains("CloudInfo: active False", output);
        }

        [Fact]
        public void ManualRankingsSwitchKeepsThePlayersPanel()
        {
            var output = Run(Career, "inspect Single", "click CareerWindow CareerWindowControl.RankingsButton", "click CareerWindow CareerWindowControl.SinglePlayerButton",
                "click CareerWindow CareerWindowControl.BackButton", Career, "inspect Single");
            Assert.Equal("False True", MenusTests.Shown(output, "Single"));
        }
    }
}
