/*
 * Checks what the game saves in Statistics/statistics by running the example as a separate process
 * on scripts of host actions and reading the JSON back. Each test takes a fresh folder from
 * TestGame.MenuStart, so the game opens in its menu with no saved statistics unless the test
 * writes some first. Tests that run twice pass the same folder, so the second run sees what the
 * first saved. Challenge opens a level's challenge and starts the game, and the Drive, Rematch and
 * Rewind fragments follow it in the order the run needs.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the level's Bronze ghost, driven with the example's `car` physics along the route
    /// (37 m); the saved statistics ("Statistics/statistics") are read back.
    /// </summary>
    public class StatsTests
    {
        /// <summary>
        /// A frame is 0.1 s here, since three airborne frames at speed 10 save 0.3 s and 3 m below.
        /// So 40 frames at speed 10 can carry the car 40 m, past the 37 m route end, which it
        /// reaches after 3.7 s.
        /// </summary>
        const string Drive = "car speed 10\nframes 40\ncar speed 0\nframes 10\n";
        /// <summary>
        /// Needs a result window already on screen; the same challenge restarts from it, and 5
        /// frames pass before the game is started.
        /// </summary>
        const string Rematch = "click ResultWindow ResultWindowControl.RematchButton\nframes 5\nclick GameManager GameManager.StartGame\n";
        /// <summary>
        /// Every use follows a collision, after which the run carries on instead of ending.
        /// </summary>
        const string Rewind = "click GameStateRecorder GameStateRecorder.Rewind\nframes 12\n";

        /// <summary>
        /// Opens the challenge screen for Classic_&lt;level&gt;, takes its Bronze entry, presses
        /// Play in the avatar window and starts the game after 5 frames. A test that wants the Gold
        /// ghost replaces "Bronze" in the returned script.
        /// </summary>
        static string Challenge(string level)
        {
            return "frames 3\nclick ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_" + level
                + "\nclick CareerWindow CareerWindowControl.BronzeButton\nclick ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton\nframes 5\nclick GameManager GameManager.StartGame\n";
        }

        static JsonElement Saved(string dir)
        {
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Statistics", "statistics"))).RootElement;
        }

        /// <summary>
        /// Follows a dotted path one property at a time, so "GameStatTotal.rewindUseCount" reads
        /// GameStatTotal, then rewindUseCount. A missing name throws KeyNotFoundException.
        /// </summary>
        static int Int(JsonElement e, string path)
        {
            foreach (var name in path.Split('.')) e = e.GetProperty(name);
            return e.GetInt32();
        }

        [Fact]
        public void FinishedRunsAreSavedWithDistancesAirborneRewindsCoinsAndHistory()
        {
            var dir = TestGame.MenuStart();
            // Forwards 10 m, back 5 m, 3 m in the air, then on to the route's end (z 37): a clean win that earns coins.
            TestGame.Run(Challenge("level01") + "car speed 10\nframes 10\ncar direction 180\nframes 5\ncar direction 0\ncar wheels 0\nframes 3\ncar wheels 4\n"
                + Drive + "click ResultWindow ResultWindowControl.ContinueButton\nframes 10\n"
                + Challenge("level02") + "car collide\n" + Rewind + "car collide\nclick CrashHandling CrashHandling.EndGame\n", dir);
            // The win's travel is 10 m forward, 5 m back to z 5, 3 m airborne to z 8, then 29 m to
            // z 37. That makes 42 m forwards, 5 m in reverse and 47 m in all, and the 3 airborne
            // frames give 0.3 s.
            var stats = Saved(dir);
            var car = stats.GetProperty("VehicleStats")[0];
            Assert.Equal(42f, car.GetProperty("Distance").GetSingle(), 3);
            Assert.Equal(5f, car.GetProperty("DistanceReverse").GetSingle(), 3);
            Assert.Equal(47f, car.GetProperty("DistanceClean").GetSingle(), 3);
            Assert.Equal(3f, car.GetProperty("AirbornDistance").GetSingle(), 3);
            Assert.Equal(0.3f, car.GetProperty("AirbornTime").GetSingle(), 3);
            // The single rewind is level02's. That run ends by EndGame after the second collision
            // and counts as the level's one fail, so only level01's win pays coins.
            Assert.Equal(1, Int(stats, "GameStatTotal.rewindUseCount"));
            Assert.Equal(25, Int(stats, "GameStatTotal.CurrencyEarned"));
            Assert.Equal(new[] { "level01", "level02" }, stats.GetProperty("LevelHistory").EnumerateArray().Select(h => h.GetProperty("LevelName").GetString()));
            Assert.Equal(1, Int(stats.GetProperty("LevelsStats")[1], "FailsCount"));
        }

        [Fact]
        public void AchievementCompletesSwitchesItsElementsAndIsKept()
        {
            var dir = TestGame.MenuStart();
            var output = TestGame.Run(Challenge("level01") + "inspect CleanDriverBadge\n" + Drive + "inspect CleanDriverBadge\n", dir);
            Assert.Contains("Achievement completed: AchievementCompleteFullRaceWithoutCrash", output);
            Assert.True(output.IndexOf("CleanDriverBadge: active False") < output.IndexOf("CleanDriverBadge: active True"));
            Assert.DoesNotContain("Achievement completed: AchievementBeatSilverGhostBySeconds", output);

            // A second process on the same folder, so the achievement completed above must have
            // been saved to show as done. The title is inspected before and after sliding the list
            // by -8, at two positions in it.
            output = TestGame.Run("frames 3\nclick MenuManager MenuManager.OpenMenu Achievements true\nframes 5\ninspect AchievementTitle\n"
                + "click AchievementList SlideList.Slide -8\ninspect AchievementTitle\ninspect AchievementDescription\n"
                + "inspect AchievementCompleteFullRaceWithoutCrashDone\ninspect AchievementEarn50000CashDone\n", dir);
            Assert.Contains("text=I'M RICH!", output);
            Assert.Contains("text=CLEAN DRIVER", output);
            Assert.Contains("text=PASS A MISSION WITHOUT CRASHING", output);
            Assert.Contains("AchievementCompleteFullRaceWithoutCrashDone: active True", output);
            Assert.Contains("AchievementEarn50000CashDone: active False", output);
        }

        [Fact]
        public void CoinsEarnedOverRunsAreKeptAndCompleteTheCashAchievement()
        {
            var dir = TestGame.MenuStart();
            // MenuStart creates only the Store folder, so the statistics folder is made here
            // before it is seeded.
            Directory.CreateDirectory(Path.Combine(dir, "Statistics"));
            // 49990 coins are already earned; the first win's 25 bring the kept total to 50015,
            // over 50000.
            File.WriteAllText(Path.Combine(dir, "Statistics", "statistics"), "{\"GameStatTotal\":{\"CurrencyEarned\":49990}}");
            // The win pays 25 coins after its run is checked; the next run's finish checks the kept total.
            TestGame.Run(Challenge("level01") + Drive, dir);
            var output = TestGame.Run(Challenge("level01") + Drive + "click ResultWindow ResultWindowControl.ContinueButton\nframes 10\n"
                + "click MenuManager MenuManager.OpenMenu Achievements true\nframes 5\ninspect AchievementEarn50000CashDone\n", dir);
            Assert.Contains("Achievement completed: AchievementEarn50000Cash", output);
            Assert.Contains("AchievementEarn50000CashDone: active True", output);
        }

        /// <summary>After a Gold challenge, a plain level from the list races its Bronze ghost (45 s): 24.7 s is a won race.</summary>
        [Fact]
        public void APlainLevelRacesItsGhostAndItsWinIsSaved()
        {
            // The Gold challenge loads its 18 s ghost first; the plain level from the list then
            // loads the 45 s Bronze ghost. At speed 1.5 the 37 m route takes about 24.7 s, within
            // the 260 frames (26 s).
            var dir = TestGame.MenuStart();
            var output = TestGame.Run(Challenge("level01").Replace("Bronze", "Gold") + Drive + "click ResultWindow ResultWindowControl.ContinueButton\nframes 10\n"
                + "click MenuManager MenuManager.OpenMenu Levels true\nclick Button_level01 Button.Press\nframes 3\nclick GameManager GameManager.StartGame\n"
                + "car speed 1.5\nframes 260\ncar speed 0\nframes 10\n", dir);
            Assert.Contains("Ghost loaded: Pickup 00:18.00", output);
            Assert.Contains("Ghost loaded: Pickup 00:45.00", output);
            var stats = Saved(dir);
            Assert.Equal(0, Int(stats.GetProperty("LevelsStats")[0], "FailsCount"));
            Assert.Equal(1, Int(stats.GetProperty("LevelsStats")[0], "StarCount2Runs"));
        }

        [Fact]
        public void OnlyASuccessWithinTheGhostsTimeWinsAndTalliesItsStars()
        {
            var dir = TestGame.MenuStart();
            // Bronze ghost: 45 s. Waiting, then 3.7 s of driving, plus 2 s a collision: 13.7 s (3 stars), 36.7 s (2 stars), 45.8 s (lost).
            var output = TestGame.Run(Challenge("level01") + "frames 100\n" + Drive + Rematch + "frames 330\n" + Drive
                + Rematch + "frames 400\ncar collide\n" + Rewind + Drive, dir);
            var stats = Saved(dir);
            var level = stats.GetProperty("LevelsStats")[0];
            Assert.Equal(1, Int(level, "StarCount3Runs"));
            Assert.Equal(1, Int(level, "StarCount2Runs"));
            Assert.Equal(1, Int(level, "FailsCount"));
            Assert.False(stats.GetProperty("GameStatTotal").GetProperty("isWinRace").GetBoolean());
            Assert.Equal(3, Int(stats, "GameStatTotal.starCount"));
            Assert.Equal(1, Int(stats, "GameStatTotal.levels3Stars"));
            // Totals are recounted on each win, not added to: two wins, one 3-star run, one level with 1+ and 2+ stars, its best score (13.7 s) the mode's total.
            Assert.Equal(1, Int(stats, "GameStatTotal.runs3Stars"));
            Assert.Equal(1, Int(stats, "GameStatTotal.levels2Stars"));
            Assert.Equal(1, Int(stats, "GameStatTotal.levelsMin1Stars"));
            Assert.Equal(3863, Int(stats, "GameStatTotal.totalModeScore"));
            Assert.Equal(3, stats.GetProperty("LevelHistory").GetArrayLength());
            Assert.Contains("Achievement completed: AchievementBeatBronzeGhostBySeconds", output);
        }

        [Fact]
        public void TwentyOneStarWinsAgainstTheBronzeGhostCompleteTheBronzeMedalAchievement()
        {
            var dir = TestGame.MenuStart();
            // 41.2 s: over level01's 2-star limit (40 s), within its Bronze ghost's time (45 s).
            const string OneStar = "frames 375\n" + Drive;
            // One run, then 19 rematches: 20 one-star wins, the count saved as runs1Star.
            var output = TestGame.Run(Challenge("level01") + OneStar + string.Concat(Enumerable.Repeat(Rematch + OneStar, 19))
                + "click ResultWindow ResultWindowControl.ContinueButton\nframes 10\n"
                + "click MenuManager MenuManager.OpenMenu Achievements true\nframes 5\ninspect AchievementCollect20BronzeMedalsDone\n", dir);
            Assert.Equal(20, Int(Saved(dir), "GameStatTotal.runs1Star"));
            Assert.Contains("Achievement completed: AchievementCollect20BronzeMedals", output);
            Assert.Contains("AchievementCollect20BronzeMedalsDone: active True", output);
        }

        [Fact]
        public void AirborneKeepsTheLongestDistanceAndTimeAndEachRunAddsOnlyItsOwnDistance()
        {
            var dir = TestGame.MenuStart();
            // Two jumps. The first lasts 4 frames at speed 5 (2 m, 0.4 s) and ends when two wheels
            // touch; the second is 1 frame at speed 40 (4 m, 0.1 s). The longest distance (4)
            // comes from the second and the longest time (0.4) from the first, so each is kept on
            // its own.
            var output = TestGame.Run(Challenge("level01")
                + "car speed 5\ncar wheels 0\nframes 4\ncar wheels 2\nframes 1\ncar speed 40\ncar wheels 0\nframes 1\ncar wheels 4\nframes 1\n"
                + "inspect PlayerCar(Clone)\n" + Drive + Rematch + Drive, dir);
            Assert.Contains("distanceInAir=4, timeInAir=0.4", output);
            // Each run has a fresh vehicle: the second run adds only its own travel and has no jump.
            var car = Saved(dir).GetProperty("VehicleStats")[0];
            Assert.Equal(74.5f, car.GetProperty("Distance").GetSingle(), 3);
            Assert.Equal(0f, car.GetProperty("AirbornDistance").GetSingle());
        }

        [Fact]
        public void ADriftEndedWithoutACrashIsValidAndACrashVoidsTheDriftUnderWay()
        {
            var dir = TestGame.MenuStart();
            // Sliding 12.5 m right, then 15 m left into the obstacle; rewound, the car drives on to the route's end.
            var output = TestGame.Run(Challenge("level01") + "car speed 25\ncar direction 90\nframes 5\ncar direction 0\nframes 1\n"
                + "car speed 30\ncar direction -90\nframes 5\ncar collide\ncar speed 0\n" + Rewind + "car direction 0\n" + Drive, dir);
            var car = Saved(dir).GetProperty("VehicleStats")[0];
            // The first slide, 12.5 m at speed 25, ended without a crash, so it is the valid drift
            // with speed 25 and score 12. The 15 m slide at speed 30 that ended in the crash still
            // sets the maximum score of 15.
            Assert.Equal(25f, car.GetProperty("DriftValidSpeed").GetSingle());
            Assert.Equal(12, car.GetProperty("DriftValidScore").GetInt32());
            Assert.Equal(15, car.GetProperty("DriftMaxScore").GetInt32());
            Assert.Contains("Achievement completed: AchievementHighSpeedDriftWithoutCrashing", output);
        }
    }
}
