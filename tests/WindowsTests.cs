using System.Linq;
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
            TestGame.Start();
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
                TestGame.Frames(2);
            }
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

        /// <summary>A data dir where the example starts in the main menu.</summary>
        static string MenuStart()
        {
            var data = TestGame.NewDataDir();
            System.IO.File.WriteAllText(System.IO.Path.Combine(data, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return data;
        }

        /// <summary>From the main menu, Classic level02 unlocked by its unlock popup's ad.</summary>
        static string Run(params string[] actions)
        {
            return TestGame.Run("frames 2\nclick UnlockLevel UnlockLevel.Open 2\nclick UnlockLevel UnlockLevel.UnlockWithVideoAd\n" + string.Join("\n", actions), MenuStart());
        }

        const string Career = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02";

        /// <summary>Offline, cancelling the listed battle offers to close multiplayer ("CloseMP"): back to the map.</summary>
        internal const string CloseMultiplayerOffline = "click BattleWindow BattleWindowControl.Show\nframes 1\noffline\n"
            + "click BattleWindow BattleWindowView.CancelBattleButton 1\nclick PopupWindow PopupWindowControl.BackButton\nframes 10\nonline";

        [Fact]
        public void RandomBattleIsPlayedListedThenCancelled()
        {
            var output = Run(Career,
                "click CareerWindow CareerWindowControl.BackButton", "click BattleWindow BattleWindowControl.Show", "frames 2",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton", "frames 10", "click GameManager GameManager.StartGame",
                "frames 3", "click GameManager GameManager.FinishGame Success", "frames 30", "click BattleWindow BattleWindowControl.Show",
                "click BattleWindow BattleWindowControl.BackButton", "frames 10", "click BattleWindow BattleWindowControl.Show",
                "frames 2", "inspect Battles", "click BattleWindow BattleWindowView.CancelBattleButton 1", "inspect PopupText",
                "click PopupWindow PopupWindowControl.OkButton", "frames 1", "inspect Battles");
            Assert.Contains("isChallenged = False, category = Classic_level02", output);
            Assert.Contains("MultiplayerServer: score", output);
            Assert.Contains("LOADING FINISHED menu", output.Substring(output.IndexOf("BackFromBattleScreen")));
            Assert.Contains("1. Classic_level02 vs ?, you 00:00.30: WAITING FOR OPPONENT", output);
            Assert.Contains("text=Cancel battle?", output);
            Assert.EndsWith("text=NO BATTLES\n", output);
        }

        /// <summary>A battle left before its start (multiplayer closed offline) stays the player's turn after a challenge run of its level.</summary>
        [Fact]
        public void ChallengeRunLeavesTheOpenBattleOfItsLevelAlone()
        {
            var output = Run(Career, "click CareerWindow CareerWindowControl.BackButton", "click MultiplayerMenuButton Button.Press",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton", "frames 10", CloseMultiplayerOffline,
                Career, "click CareerWindow CareerWindowControl.BronzeButton", "click ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton", "frames 10",
                "click GameManager GameManager.StartGame", "frames 3", "click GameManager GameManager.FinishGame Success", "frames 30",
                "click ResultWindow ResultWindowControl.ContinueButton", "frames 10", "click MultiplayerMenuButton Button.Press", "frames 2", "inspect Battles");
            Assert.Contains("MultiplayerServer: score 3.3333333 (00:00.30) in Classic_level02", output);
            Assert.Contains("Battles: active True\n  Text: text=1. Classic_level02 vs ?, you -: YOUR TURN", output);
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
            var output = Run("frames 3", "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01",
                "click CareerWindow CareerWindowControl.GoldButton", upgrade, upgrade, upgrade, "inspect Stats");
            Assert.Contains("VIDEO_AD_SUCCESS_UPGRADE_VEHICLE", output);
            Assert.Contains("Pickup LEVEL 4: ACCELERATION 6, HANDLING 7, TOP SPEED 6", output);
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
            AMPWFHandler.ReportScore(0.1f, "00:10.00", null, null, "Classic_level01");
            career.challengeModeScreenControl.Show("Classic_level01");
            TestGame.Frames(1);
            Assert.Contains("You 00:10.00", Text("RegularCareerViewRankings"));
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

        [Fact]
        public void ManualRankingsSwitchKeepsThePlayersPanel()
        {
            var output = Run(Career, "inspect Single", "click CareerWindow CareerWindowControl.RankingsButton", "click CareerWindow CareerWindowControl.SinglePlayerButton",
                "click CareerWindow CareerWindowControl.BackButton", Career, "inspect Single");
            Assert.Equal("False True", MenusTests.Shown(output, "Single"));
        }
    }
}
