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

        [Fact]
        public void BattlesListRefreshCancelHighscoresOffline()
        {
            var screen = Screen();
            var battles = screen.battleWindowControl;
            var battle = MultiplayerServer.PlayRandomBattle("Classic_level04");
            battles.Show();
            TestGame.Frames(1);
            Assert.Contains("Classic_level04 vs ?", Text("Battles"));

            var number = PlayerProfile.currentBattles.ToList().FindIndex(b => b.id == battle.id) + 1;
            battles.battleWindowView.CancelBattleButton(number);
            Assert.Equal("Cancel battle?", Text("PopupText"));
            screen.popupWindowControl.OkButton();
            TestGame.Frames(1);
            Assert.DoesNotContain(PlayerProfile.currentBattles, b => b.id == battle.id);

            AMPWFManager.Instance.categoryToShowChallenges = "Classic_level03";
            AMPWFHandler.ReportScore(1f / 20.5f, "00:20.50", null, null, "Classic_level03");
            battles.HighscoresButton();
            TestGame.Frames(1);
            Assert.True(Shown("Highscores"));
            Assert.Contains("You 00:20.50", Text("Highscores"));
            Assert.False(Shown("LoadingWindow"));
            battles.HighscoresButton();
            TestGame.Frames(1);
            Assert.True(Shown("Battles"));

            TestGame.Do("offline");
            battles.RefreshButton();
            TestGame.Frames(1);
            Assert.True(Shown("RequestError"));
            battles.Hide();
            battles.Show();
            Assert.True(Shown("NoConnection"));
            battles.BackButton();
            Assert.False(Shown("BattleWindow"));
        }

        /// <summary>A data dir where the example starts in the main menu.</summary>
        static string MenuStart()
        {
            var data = TestGame.NewDataDir();
            System.IO.File.WriteAllText(System.IO.Path.Combine(data, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return data;
        }

        static string Run(params string[] actions)
        {
            return TestGame.Run(string.Join("\n", actions), MenuStart());
        }

        [Fact]
        public void RandomBattleIsPlayedThenListed()
        {
            var output = Run("frames 2", "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02",
                "click CareerWindow CareerWindowControl.BackButton", "click BattleWindow BattleWindowControl.Show", "frames 2",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton", "frames 10", "click GameManager GameManager.StartGame",
                "frames 3", "click GameManager GameManager.FinishGame Success", "frames 30", "click BattleWindow BattleWindowControl.Show",
                "click BattleWindow BattleWindowControl.BackButton", "frames 10", "click BattleWindow BattleWindowControl.Show",
                "frames 2", "inspect Battles");
            Assert.Contains("isChallenged = False, category = Classic_level02", output);
            Assert.Contains("MultiplayerServer: score", output);
            Assert.Contains("LOADING FINISHED menu", output.Substring(output.IndexOf("BackFromBattleScreen")));
            Assert.Contains("1. Classic_level02 vs ?, you 00:00.30: WAITING FOR OPPONENT", output);
        }

        [Fact]
        public void RandomBattleUnshownThenChallengesAfterReload()
        {
            var output = Run("frames 2", "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton", "frames 10", "call UnitySceneManager.LoadUnityScene menu", "frames 5",
                "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level03", "frames 2");
            Assert.Contains("LOADING FINISHED game", output);
            Assert.DoesNotContain("at AMPWF.", output);
        }

        [Fact]
        public void ChooseAvatarShowsTheStatsOfItsUpgradeLevel()
        {
            const string upgrade = "click ChooseAvatarWindow ChooseAvatarWindowControl.UpgradeForAdButton";
            var output = Run("frames 3", "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02",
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
            AMPWFHandler.ReportScore(0.1f, "00:10.00", null, null, "Classic_level02");
            career.challengeModeScreenControl.Show("Classic_level02");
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
            career.challengeModeScreenControl.Show("Classic_level02");
            Assert.True(Shown("Single"));
            Assert.False(Shown("MultiplayerButton"));
            career.Hide();
        }

        [Fact]
        public void ManualRankingsSwitchKeepsThePlayersPanel()
        {
            var screen = Screen();
            var career = screen.careerWindowControl;
            if (!career.manualTabSwitch)
            {
                career.challengeModeScreenControl.Show("Classic_level01");
                career.SinglePlayerButton();
                career.Hide();
                career.challengeModeScreenControl.Show("Classic_level01");
                Assert.Equal(CareerWindowControl.LeaderboardWindowState.Ranking, career.leaderboardWindowState);
                career.RankingsButton();
            }
            career.SinglePlayerButton();
            career.Hide();
            career.challengeModeScreenControl.Show("Classic_level01");
            Assert.Equal(CareerWindowControl.LeaderboardWindowState.SinglePlayer, career.leaderboardWindowState);
            Assert.True(Shown("Single"));
            career.Hide();
        }
    }
}
