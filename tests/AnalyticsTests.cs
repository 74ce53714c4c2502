/*
 * Each test runs the example through TestGame.Run as a newline-separated script of actions, then
 * checks or counts the lines it printed. Play wraps every script the same way, so a test only
 * lists its own actions. The data dir decides which saved state the run sees. Tests that call Play
 * twice with one dir check that state carries over between runs, such as first-launch flags,
 * once-only popups and the RunsCount pref.
 */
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
        const string Win = "car speed 10\nframes 50";
        const string Start = "click GameManager GameManager.StartGame";
        const string Crash = "car collide\nclick CrashHandling CrashHandling.EndGame";
        const string Retry = "click GameManager GameManager.RestartLevel\nframes 3";

        static string Play(string dir, params string[] actions)
        {
            // An action may itself hold several lines, as Win and Crash do. Joining with newlines
            // keeps them in order. The 5 frames before the first action and the 20 after the last
            // belong to every run, so events raised late in a round still get printed.
            return TestGame.Run("frames 5\n" + string.Join("\n", actions) + "\nframes 20\n", dir);
        }

        static int Count(string output, string line)
        {
            // Only lines that begin with the text are counted, because Multiline makes ^ match at
            // each line start, and Escape keeps braces, '=' and '>' literal. The text is a prefix,
            // so "Analytics: STARTED {GameMode=Classic" matches every classic start, whatever
            // fields follow.
            return Regex.Matches(output, "^" + Regex.Escape(line), RegexOptions.Multiline).Count;
        }

        static string Challenge(string category)
        {
            // The script opens the challenge screen for one category (such as Classic_level02),
            // presses bronze and play, waits 10 frames for the level to load, and then starts the
            // game.
            return "click ChallengeModeScreenControl ChallengeModeScreenControl.Show " + category
                + "\nclick CareerWindow CareerWindowControl.BronzeButton\nclick ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton\nframes 10\n" + Start;
        }

        [Fact]
        public void LevelEventsAreLogged()
        {
            // Back opens the pause menu, whose retry restarts the level; after the crash's End, back leaves it.
            string output = Play(null, Start, "key Escape", Retry, Start, Crash, "frames 30", "key Escape");
            // There are two starts: the first round and the round begun after Retry. The pause
            // menu's Escape is not a start.
            Assert.Equal(2, Count(output, "Analytics: STARTED {GameMode=Classic"));
            Assert.Equal(1, Count(output, "Analytics: RESTARTED"));
            Assert.Equal(1, Count(output, "Analytics: CRASHED"));
            Assert.Contains("Analytics: BACK_TO_MAIN_MENU_FAIL_LEVEL {LevelNumber=1}", output);
            Assert.Contains("Analytics: TRIES_SKIPPED_LEVEL {LevelIndex=1, TriesCount=2}", output);
        }

        [Fact]
        public void FirstWinReportsTriesAndRewinds()
        {
            string output = Play(null, Start, "car collide", "click GameStateRecorder GameStateRecorder.Rewind", "frames 12", Win,
                Retry, Start, Win);
            Assert.Equal(2, Count(output, "Analytics: FINISHED"));
            Assert.Equal(1, Count(output, "Analytics: REWINDS_USED_LEVEL {LevelIndex=1, rewindCount=1}"));
            Assert.Equal(1, Count(output, "Analytics: TRIES_FINISHED_LEVEL {LevelIndex=1, triesCount=0}"));
        }

        [Fact]
        public void MenuShareUnlockAndStoreEventsAreLogged()
        {
            string output = Play(TestGame.MenuStart(), "click ShareButton Button.Press", "click RateButton Button.Press",
                "click MoreGamesButton Button.Press", "click MenuManager MenuManager.OpenMenu Shop true",
                "click MenuManager MenuManager.OpenMenu Levels true", "frames 5", "click Button_level03 Button.Press",
                "click UnlockLevel UnlockLevel.UnlockWithVideoAd");
            foreach (string e in new[] { "MAIN_MENU_SHARE", "MAIN_MENU_RATE_ME", "UNLOCK_FOR_FREE_LEVEL {LevelID=3}",
                "VIDEO_AD_REQUESTED_UNLOCK_LEVEL {MenuWindow=menu_Levels_Popup_UnlockPopup}", "VIDEO_AD_UNLOCK", "MAIN_MENU_STORE",
                "MORE_GAMES {menu=MainMenu}" })
            {
                Assert.Contains("Analytics: " + e, output);
            }
        }

        [Fact]
        public void NewInstallLaunchesFirstLevelOnce()
        {
            string dir = TestGame.NewDataDir();
            Assert.Contains("Level loaded: Classic level01", Play(dir));
            // The second run uses the same dir, so the first level is not loaded again, which
            // shows the first launch was recorded there.
            Assert.DoesNotContain("Level loaded", Play(dir));
        }

        [Fact]
        public void RemoteFlagCanKeepFirstLaunchInMenu()
        {
            Assert.DoesNotContain("Level loaded", Play(TestGame.MenuStart()));
        }

        [Fact]
        public void CrossPromoAndRatePopupOnceAfterNamedLevelBeatsGhost()
        {
            // The second argument begins with a comma, so it is added after other fields; it names
            // level 2 for both the cross promo and the rate popup.
            string dir = TestGame.MenuStart(0, ",\"SUCCESS_LEVELS_CROSS_PROMO\": [2], \"SUCCESS_LEVELS_RATE_POPUP\": [2]");
            // Level 1 is won first, then level 2 (the named one), then level 2 again.
            string output = Play(dir, Challenge("Classic_level01"), Win, "click ResultWindow ResultWindowControl.ContinueButton", "frames 10",
                Challenge("Classic_level02"), Win, "inspect RatePopup");
            Assert.Equal(1, Count(output, ">>>>Show Cross promo"));
            Assert.Equal(1, Count(output, ">>>>Open Rate Popup"));
            Assert.Contains("RatePopup: active True", output);
            // A fresh run in the same dir wins level 2 again and shows neither popup, so each
            // popup appears only once per data dir.
            Assert.DoesNotMatch("Cross promo|Rate Popup", Play(dir, Challenge("Classic_level02"), Win));
        }

        [Fact]
        public void PostponedVideoAdShownAtEndOfRoundOnce()
        {
            string output = Play(null, Start, "click PostponeVideoAd Button.Press", Crash, "frames 10", Retry, Start, Crash);
            Assert.Equal(1, Count(output, "Ads: video ad CRASH"));
            // If the request line is missing, IndexOf gives -1, so the check also fails in that
            // case.
            Assert.True(output.IndexOf("Analytics: VIDEO_AD_REQUESTED_CRASH") > output.IndexOf("Analytics: CRASHED"));
            Assert.Contains("Analytics: VIDEO_AD_SUCCESS_CRASH", output);
        }

        [Fact]
        public void LevelNumberCountsLevelsOfEarlierModes()
        {
            Assert.Contains("Analytics: STARTED {GameMode=Expert, GameDifficulty=Normal, Vehicle=Pickup, Level=5,",
                Play(TestGame.MenuStart(), Challenge("Expert_level01")));
        }

        [Theory]
        [InlineData(10, "FIRST")]
        [InlineData(20, "SECOND")]
        [InlineData(30, "THIRD")]
        [InlineData(34, "FOURTH")]
        public void FailProgressIsReportedByQuarter(int frames, string quarter)
        {
            // Waypoints every 5 m to 40 m, each reached within 3 m: a crash after 10 m has reached 2 of 8 (a quarter, still the first).
            string output = Play(null, Start, "car speed 10", "frames " + frames, Crash);
            // Following the comment above at 1 m a frame: 20 frames give 20 m, with waypoints 5 to
            // 20 reached (4 of 8, the second quarter). 30 frames reach 6 of 8 (third). At 34 m the
            // 35 m waypoint is within 3 m, so 7 of 8 (fourth).
            Assert.Contains("Analytics: FAILED_IN_" + quarter + "_QUARTER_LEVEL {LevelIndex=1}", output);
        }

        [Fact]
        public void FirstModeSelectionLoggedOnce()
        {
            string dir = TestGame.MenuStart();
            // The mode is chosen on the map, one window over the main menu.
            string map = "click MenuManager MenuManager.OpenMenu LevelsMap true\nframes 5\n";
            Assert.Contains("Analytics: PLAY_BUTTON_FIRST_LAUNCH_EXPERT", Play(dir, map + Challenge("Expert_level01")));
            string output = Play(dir, map + Challenge("Classic_level01"));
            // The same dir already holds a first choice, so the second choice is logged without
            // FIRST_LAUNCH.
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
            string dir = TestGame.NewDataDir();
            // The first run creates PlayerPrefs.json in the fresh dir, and the pause and resume
            // write a LastActive time into it.
            Play(dir, "pause", "resume");
            string prefs = Path.Combine(dir, "PlayerPrefs.json");
            var json = JsonNode.Parse(File.ReadAllText(prefs));
            int before = (int)json["ints"]["RunsCount"];
            // LastActive is moved back by hoursAway in round-trip format, so the next resume sees
            // that gap. 7.5 hours adds no run to RunsCount and 8.5 hours adds one.
            json["strings"]["LastActive"] = DateTime.Now.AddHours(-hoursAway).ToString("o");
            File.WriteAllText(prefs, json.ToJsonString());
            Play(dir, "pause", "resume");
            Assert.Equal(before + added, (int)JsonNode.Parse(File.ReadAllText(prefs))["ints"]["RunsCount"]);
        }
    }
}
