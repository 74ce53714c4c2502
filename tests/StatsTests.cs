using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the level's ghost, driven with the example's `car` physics; the saved
    /// statistics ("Statistics/statistics") are read back.
    /// </summary>
    public class StatsTests
    {
        const string Begin = "frames 3\n";

        static string Challenge(string ghost, string level)
        {
            return "call AMPWFHandler.On" + ghost + "SingleChallenger Classic_" + level + "\nframes 5\nclick GameManager GameManager.StartGame\n";
        }

        static string Finish(string result)
        {
            return "car speed 0\nclick GameManager GameManager.FinishGame " + result + "\nframes 30\n";
        }

        static JsonElement Saved(string dir)
        {
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Statistics", "statistics"))).RootElement;
        }

        static int Int(JsonElement e, string path)
        {
            foreach (var name in path.Split('.')) e = e.GetProperty(name);
            return e.GetInt32();
        }

        [Fact]
        public void FinishedRunsAreSavedWithDistancesAirborneRewindsCoinsAndHistory()
        {
            var dir = TestGame.NewDataDir();
            var output = TestGame.Run(Begin + Challenge("Bronze", "level01")
                + "car speed 10\nframes 10\ncar direction 180\nframes 5\ncar direction 0\ncar wheels 0\nframes 3\ncar wheels 4\ncar speed 0\n"
                + "click GameStateRecorder GameStateRecorder.Rewind\nframes 12\n" + Finish("Success")
                + "click ResultWindow ResultWindowControl.ContinueButton\nframes 10\nranking end\nclick LevelsMapHelpOk Button.Press\nframes 10\n"
                + "click CollectRewardsButton Button.Press\n" + Challenge("Bronze", "level02") + "car collide\n" + Finish("Failed"), dir);
            var stats = Saved(dir);
            var car = stats.GetProperty("VehicleStats")[0];
            Assert.Equal(13f, car.GetProperty("Distance").GetSingle(), 3);
            Assert.Equal(5f, car.GetProperty("DistanceReverse").GetSingle(), 3);
            Assert.Equal(18f, car.GetProperty("DistanceClean").GetSingle(), 3);
            Assert.Equal(3f, car.GetProperty("AirbornDistance").GetSingle(), 3);
            Assert.Equal(0.3f, car.GetProperty("AirbornTime").GetSingle(), 3);
            Assert.Equal(1, Int(stats, "GameStatTotal.rewindUseCount"));
            // Unity's serializer skips GameStatTotals' auto-properties: they start again on each run.
            Assert.False(stats.GetProperty("GameStatTotal").TryGetProperty("CurrencyEarned", out _));
            Assert.Equal(new[] { "level01", "level02" }, stats.GetProperty("LevelHistory").EnumerateArray().Select(h => h.GetProperty("LevelName").GetString()));
            Assert.Equal(1, Int(stats.GetProperty("LevelsStats")[1], "FailsCount"));
        }

        [Fact]
        public void AchievementCompletesSwitchesItsElementsAndIsKept()
        {
            var dir = TestGame.NewDataDir();
            var output = TestGame.Run(Begin + Challenge("Bronze", "level01") + "inspect CleanDriverBadge\ncar speed 10\nframes 10\n"
                + Finish("Success") + "inspect CleanDriverBadge\n", dir);
            Assert.Contains("Achievement completed: AchievementCompleteFullRaceWithoutCrash", output);
            Assert.True(output.IndexOf("CleanDriverBadge: active False") < output.IndexOf("CleanDriverBadge: active True"));
            Assert.DoesNotContain("Achievement completed: AchievementBeatSilverGhostBySeconds", output);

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
        public void OnlyASuccessWithinTheGhostsTimeWinsAndTalliesItsStars()
        {
            var dir = TestGame.NewDataDir();
            // Bronze ghost: 38 s. Elapsed plus 2 s a collision: 10 s (3 stars), 37 s (2 stars), 39 s (lost).
            var output = TestGame.Run(Begin + Challenge("Bronze", "level01") + "frames 100\n" + Finish("Success")
                + Challenge("Bronze", "level01") + "frames 350\ncar collide\n" + Finish("Success")
                + Challenge("Bronze", "level01") + "frames 370\ncar collide\n" + Finish("Success"), dir);
            var stats = Saved(dir);
            var level = stats.GetProperty("LevelsStats")[0];
            Assert.Equal(1, Int(level, "StarCount3Runs"));
            Assert.Equal(1, Int(level, "StarCount2Runs"));
            Assert.Equal(1, Int(level, "FailsCount"));
            Assert.False(stats.GetProperty("GameStatTotal").GetProperty("isWinRace").GetBoolean());
            Assert.Equal(3, Int(stats, "GameStatTotal.starCount"));
            Assert.Equal(1, Int(stats, "GameStatTotal.levels3Stars"));
            // Totals are recounted on each win, not added to: two wins, one 3-star run, one level with 2+ stars.
            Assert.Equal(1, Int(stats, "GameStatTotal.runs3Stars"));
            Assert.Equal(1, Int(stats, "GameStatTotal.levels2Stars"));
            Assert.Equal(3, stats.GetProperty("LevelHistory").GetArrayLength());
            Assert.Contains("Achievement completed: AchievementBeatBronzeGhostBySeconds", output);
        }

        [Fact]
        public void AirborneKeepsTheLongestDistanceAndTimeAndMilestonesFollowLifetimeDistance()
        {
            var dir = TestGame.NewDataDir();
            var output = TestGame.Run(Begin + Challenge("Bronze", "level01")
                + "car speed 5\ncar wheels 0\nframes 4\ncar wheels 2\nframes 1\ncar speed 40\ncar wheels 0\nframes 1\ncar wheels 4\nframes 1\n"
                + "inspect PlayerCar(Clone)\n" + Finish("Success")
                + Challenge("Bronze", "level01") + "car speed 300\nframes 3\ncar speed 3000\nframes 1\n" + Finish("Success"), dir);
            Assert.Contains("distanceInAir=4, timeInAir=0.4", output);
            var milestones = output.Split('\n').Where(l => l.StartsWith("Distance milestone: ")).ToArray();
            Assert.Equal(new[] { "Distance milestone: 100.5", "Distance milestone: 400.5" }, milestones);
            // Each run has a fresh vehicle: the second run adds only its own travel and has no jump.
            var car = Saved(dir).GetProperty("VehicleStats")[0];
            Assert.Equal(400.5f, car.GetProperty("Distance").GetSingle(), 3);
            Assert.Equal(0f, car.GetProperty("AirbornDistance").GetSingle());
        }

        [Fact]
        public void ADriftEndedWithoutACrashIsValidAndACrashVoidsTheDriftUnderWay()
        {
            var dir = TestGame.NewDataDir();
            var output = TestGame.Run(Begin + Challenge("Bronze", "level01") + "car speed 25\ncar direction 90\nframes 5\ncar direction 0\nframes 1\n"
                + "car speed 30\ncar direction 90\nframes 5\ncar collide\n" + Finish("Success"), dir);
            var car = Saved(dir).GetProperty("VehicleStats")[0];
            Assert.Equal(25f, car.GetProperty("DriftValidSpeed").GetSingle());
            Assert.Equal(12, car.GetProperty("DriftValidScore").GetInt32());
            Assert.Equal(15, car.GetProperty("DriftMaxScore").GetInt32());
            Assert.Contains("Achievement completed: AchievementHighSpeedDriftWithoutCrashing", output);
        }
    }
}
