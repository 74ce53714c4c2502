using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Analytics events (StatsTrackingController), the plugin agent (CustomPluginAgent) and the
    /// postponed video ad, each run as the example with its own data dir.
    /// </summary>
    public class AnalyticsTests
    {
        const string Win = "click GameManager GameManager.FinishGame Success";
        const string Start = "click GameManager GameManager.StartGame";
        const string Crash = "click CrashHandling CrashHandling.EndGame";
        const string Challenge = "call AMPWFHandler.OnBronzeSingleChallenger ";

        static string Play(string dir, params string[] actions)
        {
            return TestGame.Run("frames 5\n" + string.Join("\n", actions) + "\nframes 20\n", dir);
        }

        static int Count(string output, string line)
        {
            return Regex.Matches(output, "^" + Regex.Escape(line), RegexOptions.Multiline).Count;
        }

        static string NewDir(string remoteParams = null)
        {
            string dir = TestGame.NewDataDir();
            if (remoteParams != null) File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), remoteParams);
            return dir;
        }

        [Fact]
        public void LevelEventsAreLogged()
        {
            string output = Play(null, Start, "click GameManager GameManager.RestartLevel", Start, Crash, "frames 30",
                "key Escape", "frames 5", "key Escape");
            Assert.Equal(2, Count(output, "Analytics: STARTED {GameMode=Classic"));
            Assert.Equal(1, Count(output, "Analytics: RESTARTED"));
            Assert.Equal(1, Count(output, "Analytics: CRASHED"));
            Assert.Contains("Analytics: BACK_TO_MAIN_MENU_FAIL_LEVEL {LevelNumber=1}", output);
            Assert.Contains("Analytics: TRIES_SKIPPED_LEVEL {LevelIndex=1, TriesCount=1}", output);
        }

        [Fact]
        public void FirstWinReportsTriesAndRewinds()
        {
            string output = Play(null, Start, "click GameStateRecorder GameStateRecorder.Rewind", "frames 3", Win,
                "click GameManager GameManager.RestartLevel", Start, Win);
            Assert.Equal(2, Count(output, "Analytics: FINISHED"));
            Assert.Equal(1, Count(output, "Analytics: REWINDS_USED_LEVEL {LevelIndex=1, rewindCount=1}"));
            Assert.Equal(1, Count(output, "Analytics: TRIES_FINISHED_LEVEL {LevelIndex=1, triesCount=0}"));
        }

        [Fact]
        public void MenuShareUnlockAndStoreEventsAreLogged()
        {
            string dir = NewDir();
            Play(dir);
            string output = Play(dir, "click ShareButton Button.Press", "click RateButton Button.Press",
                "click MenuManager MenuManager.OpenMenu Levels true", "frames 5", "click UnlockLevel UnlockLevel.Open 3",
                "click UnlockLevel UnlockLevel.UnlockWithVideoAd", "click MenuManager MenuManager.OpenMenu Shop true",
                "click MoreGamesButton Button.Press");
            foreach (string e in new[] { "MAIN_MENU_SHARE", "MAIN_MENU_RATE_ME", "UNLOCK_FOR_FREE_LEVEL {LevelID=3}",
                "VIDEO_AD_REQUESTED_UNLOCK_LEVEL {MenuWindow=menu_Levels_Popup_UnlockPopup}", "VIDEO_AD_UNLOCK", "MAIN_MENU_STORE",
                "MORE_GAMES {menu=Shop}" })
            {
                Assert.Contains("Analytics: " + e, output);
            }
        }

        [Fact]
        public void NewInstallLaunchesFirstLevelOnce()
        {
            string dir = NewDir();
            Assert.Contains("Level loaded: Classic level01", Play(dir));
            Assert.DoesNotContain("Level loaded", Play(dir));
        }

        [Fact]
        public void RemoteFlagCanKeepFirstLaunchInMenu()
        {
            Assert.DoesNotContain("Level loaded", Play(NewDir("{\"FIRST_START_MENUS_SKIP\": false}")));
        }

        [Fact]
        public void CrossPromoAndRatePopupOnceAfterNamedLevelBeatsGhost()
        {
            string dir = NewDir("{\"SUCCESS_LEVELS_CROSS_PROMO\": [2], \"SUCCESS_LEVELS_RATE_POPUP\": [2]}");
            Play(dir);
            string output = Play(dir, Challenge + "Expert_level02", "frames 10", Start, Win, "frames 20", "inspect RatePopup");
            Assert.Equal(1, Count(output, ">>>>Show Cross promo"));
            Assert.Equal(1, Count(output, ">>>>Open Rate Popup"));
            Assert.Contains("RatePopup: active True", output);
            Assert.DoesNotMatch("Cross promo|Rate Popup", Play(dir, Challenge + "Expert_level02", "frames 10", Start, Win));
            Assert.DoesNotMatch("Cross promo|Rate Popup", Play(dir, Challenge + "Expert_level01", "frames 10", Start, Win));
        }

        [Fact]
        public void PostponedVideoAdShownAtEndOfRoundOnce()
        {
            string output = Play(null, Start, "click PostponeVideoAd Button.Press", Crash, "frames 10",
                "click GameManager GameManager.RestartLevel", Start, Crash);
            Assert.Equal(1, Count(output, "Ads: video ad CRASH"));
            Assert.True(output.IndexOf("Analytics: VIDEO_AD_REQUESTED_CRASH") > output.IndexOf("Analytics: CRASHED"));
            Assert.Contains("Analytics: VIDEO_AD_SUCCESS_CRASH", output);
        }

        [Fact]
        public void LevelNumberCountsLevelsOfEarlierModes()
        {
            string dir = NewDir();
            Play(dir);
            Assert.Contains("Analytics: STARTED {GameMode=Expert, GameDifficulty=Normal, Vehicle=Pickup, Level=6,",
                Play(dir, Challenge + "Expert_level02", "frames 10", Start));
        }

        [Theory]
        [InlineData(10, "FIRST")]
        [InlineData(20, "SECOND")]
        [InlineData(30, "THIRD")]
        [InlineData(45, "FOURTH")]
        public void FailProgressIsReportedByQuarter(int frames, string quarter)
        {
            string output = Play(null, Start, "car speed 10", "frames " + frames, Crash);
            Assert.Contains("Analytics: FAILED_IN_" + quarter + "_QUARTER_LEVEL {LevelIndex=1}", output);
        }

        [Fact]
        public void FirstModeSelectionLoggedOnce()
        {
            string dir = NewDir();
            Play(dir);
            // The mode is chosen on the map, one window over the main menu.
            string map = "click MenuManager MenuManager.OpenMenu LevelsMap true\nframes 5\n";
            Assert.Contains("Analytics: PLAY_BUTTON_FIRST_LAUNCH_EXPERT", Play(dir, map + Challenge + "Expert_level01"));
            string output = Play(dir, map + Challenge + "Classic_level01");
            Assert.DoesNotContain("FIRST_LAUNCH", output);
            Assert.Contains("Analytics: PLAY_BUTTON_CLASSIC", output);
        }

        [Fact]
        public void TouchesEndWhenTheAppGoesToTheBackground()
        {
            Assert.Contains("DragObserver: touch 1 ended", Play(null, "click DragObserver DragObserver.BeginTouch 1", "pause"));
        }

        [Theory]
        [InlineData(7.5, 0)]
        [InlineData(8.5, 1)]
        public void ResumeCountsNewStartAfter8Hours(double hoursAway, int added)
        {
            string dir = NewDir();
            Play(dir, "pause", "resume");
            string prefs = Path.Combine(dir, "PlayerPrefs.json");
            var json = JsonNode.Parse(File.ReadAllText(prefs));
            int before = (int)json["ints"]["RunsCount"];
            json["strings"]["LastActive"] = DateTime.Now.AddHours(-hoursAway).ToString("o");
            File.WriteAllText(prefs, json.ToJsonString());
            Play(dir, "pause", "resume");
            Assert.Equal(before + added, (int)JsonNode.Parse(File.ReadAllText(prefs))["ints"]["RunsCount"]);
        }
    }
}
