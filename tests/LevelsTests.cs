using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class LevelsTests
    {
        /// <summary>Runs the example from the main menu (data in dataDir, from TestGame.MenuStart) on these actions.</summary>
        static string Play(string dataDir, params string[] actions)
        {
            return TestGame.Run("frames 3\n" + string.Join("\n", actions) + "\nquit\n", dataDir);
        }

        /// <summary>Opens the map's level list and presses the button of level01.</summary>
        const string Level01 = "click MenuManager MenuManager.OpenMenu Levels true\nclick Button_level01 Button.Press\nframes 3";

        /// <summary>Starts the run and drives its whole route (37 m at 10 m/s) to the end screen.</summary>
        const string Drive = "click GameManager GameManager.StartGame\ncar speed 10\nframes 40\ncar speed 0\nframes 30";

        [Fact]
        public void LevelButtonPlaysTheLevelAsSinglePlayerOrOffersToUnlockIt()
        {
            // A won Bronze challenge of level01 (reward 25), then the map's locked level03, its unlock ad, and
            // the end screen's buttons: level04 in the same scenery (Harbor), then level01 (City).
            string output = Play(TestGame.MenuStart(), "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01",
                "click CareerWindow CareerWindowControl.BronzeButton", "click ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton", "frames 10",
                Drive, "click ResultWindow ResultWindowControl.ContinueButton", "frames 10", "click MenuManager MenuManager.OpenMenu Levels true",
                "click Button_level03 Button.Press", "frames 3", "inspect UnlockPopup", "inspect ChallengeBadge",
                "click UnlockLevel UnlockLevel.UnlockWithVideoAd", "inspect ChallengeBadge", "frames 3", Drive,
                "click Button_level04 Button.Press", "frames 3", Drive, "click Button_level01 Button.Press", "frames 3");
            Assert.Contains("Analytics: UNLOCK_FOR_FREE_LEVEL {LevelID=3}", output);
            Assert.Equal("True", MenusTests.Shown(output, "UnlockPopup"));
            Assert.True(output.IndexOf("Level loaded: Classic level03 (Harbor)") > output.IndexOf("> click UnlockLevel"));
            Assert.Equal("True False", MenusTests.Shown(output, "ChallengeBadge"));
            Assert.Contains("GameMode_Level=Classic_level03, GameplayType=SinglePlayer}", output);
            // Only the challenge paid and reported its score.
            Assert.Single(Regex.Matches(output, "^Currency: 25", RegexOptions.Multiline));
            Assert.Single(Regex.Matches(output, "MultiplayerServer: score"));
            Assert.Contains("Level loaded: Classic level04 (Harbor)", output);
            Assert.Contains("Level loaded: Classic level01 (City)", output);
            // Harbor to Harbor stays in the scene; the challenge, level03 and level01 load it.
            Assert.Equal(3, Regex.Matches(output, "SCENE LOADING FINISHED game").Count);
        }

        [Fact]
        public void DrivingTheRouteWinsACrashFailsWhereItHappenedAndThePauseMenuStopsTheClock()
        {
            string dataDir = TestGame.MenuStart();
            string output = Play(dataDir, Level01, "click GameManager GameManager.StartGame", "car speed 10", "frames 20",
                "key Escape", "frames 100", "key Escape", "frames 40", "inspect EndGameMenuMulti",
                "click GameManager GameManager.RestartLevel", "click GameManager GameManager.StartGame", "car speed 10", "frames 25",
                "car collide", "frames 20", "inspect ContinuePopup", "click CrashHandling CrashHandling.EndGame", "frames 12", "inspect ContinuePopup");
            // 37 m driven at 10 m/s; the 10 s in the pause menu add nothing.
            Assert.Single(Regex.Matches(output, "Game finished: Success time 3.70 stars 3 score 3963"));
            Assert.Contains("EndGameMenuMulti: active True", output);
            // The crash at 25 m (2 s penalty) waits in the continue popup, which its End closes; the route stops there.
            Assert.Equal("True False", MenusTests.Shown(output, "ContinuePopup"));
            Assert.Contains("Game finished: Failed time 4.50 stars 0 score 0", output);
            Assert.Contains("Analytics: FAILED_IN_THIRD_QUARTER_LEVEL {LevelIndex=1}", output);
            // The failed run keeps the best score; the win unlocked level02.
            string scores = File.ReadAllText(Path.Combine(dataDir, "Scores", "Classic_Normal_Pickup"));
            Assert.Contains("{\"LevelName\":\"level01\",\"LevelState\":\"Done\",\"StarCount\":3,\"ScoreBest\":3963}", scores);
            Assert.Contains("{\"LevelName\":\"level02\",\"LevelState\":\"Unlocked\",", scores);
        }

        [Fact]
        public void LeavingTheLevelFromThePauseMenuLeavesTheTimeRunning()
        {
            string output = Play(TestGame.MenuStart(), Level01, "click GameManager GameManager.StartGame", "key Escape", "frames 5",
                "click HomeButton Button.Press", "frames 10", Level01, Drive, "inspect EndGameMenuMulti");
            Assert.Contains("Game finished: Success time 3.70", output);
            Assert.Contains("EndGameMenuMulti: active True", output);
        }

        [Fact]
        public void BackAndMenuKeysDuringARewindFailTheLevelOnce()
        {
            string dataDir = TestGame.MenuStart();
            Play(dataDir, Level01, "click GameManager GameManager.StartGame", "car collide", "frames 3", "click GameStateRecorder GameStateRecorder.Rewind",
                "frames 2", "key Escape", "frames 2", "key Escape", "key Menu");
            Assert.Contains("\"FailsCount\":1}", File.ReadAllText(Path.Combine(dataDir, "Statistics", "statistics")));
        }

        /// <summary>
        /// A result, a crash, a second start or an upgrade typed in: only the car, the tap and the game's own handlers reach them.
        /// </summary>
        [Fact]
        public void ARunsResultCannotBeClickedIn()
        {
            string output = Play(TestGame.MenuStart(), "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01",
                "click CareerWindow CareerWindowControl.BronzeButton", "click ChooseAvatarWindow Component.SendMessage Upgrade Pickup", "inspect Stats",
                "click ChooseAvatarWindow ChooseAvatarWindowControl.BackButton", Level01,
                "click GameManager GameManager.FinishGame Success", "inspect EndGameMenuMulti", Drive,
                "click CrashHandling CrashHandling.HandleCrash", "click CrashHandling CrashHandling.EndGame", Drive, "car collide", "click CrashHandling CrashHandling.EndGame");
            Assert.Contains("EndGameMenuMulti: active False", output);
            Assert.Single(Regex.Matches(output, "Game finished"));
            Assert.Single(Regex.Matches(output, "Analytics: STARTED"));
            Assert.DoesNotMatch("CRASHED|LEVEL 2", output);
        }

        [Fact]
        public void ElementsFollowGameStart()
        {
            string output = Play(TestGame.MenuStart(), Level01, "inspect Hud", "inspect TapToStart",
                "click GameManager GameManager.StartGame", "inspect Hud", "inspect TapToStart");
            Assert.Contains("Hud: active False", output);
            Assert.Contains("TapToStart: active False", output);
            Assert.True(output.IndexOf("Hud: active False") < output.IndexOf("Hud: active True"));
        }
    }
}
