using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Garage;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelsTests
    {
        /// <summary>Runs the example from the menu scene (no direct launch) on these actions.</summary>
        static string Play(string dataDir, params string[] actions)
        {
            File.WriteAllText(Path.Combine(dataDir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return TestGame.Run("frames 3\n" + string.Join("\n", actions) + "\nquit\n", dataDir);
        }

        [Fact]
        public void ChosenLevelLoadsItsSceneThenReloadsInPlaceOnSameScenery()
        {
            // The level buttons work in the open Levels menu, then in the game's end menu.
            const string load = "call ParkingGame.Levels.LevelLoader.LoadLevel game\nframes 3\n";
            const string end = "click GameManager GameManager.FinishGame Success\nframes 12\n";
            string output = Play(TestGame.NewDataDir(), "click MenuManager MenuManager.OpenMenu Levels true",
                "click Button_level02 Button.Press", load + end, "click Button_level01 Button.Press", load + end,
                "click Button_level03 Button.Press", load);
            Assert.Contains("Level loaded: Classic level02 (City)", output);
            Assert.Contains("Level loaded: Classic level01 (City)", output);
            Assert.Contains("Level loaded: Classic level03 (Harbor)", output);
            // City to City stays in the scene; City to Harbor loads it again.
            Assert.Equal(2, Regex.Matches(output, "SCENE LOADING FINISHED game").Count);
        }

        [Fact]
        public void PlayedLevelSavesBestScoreAndUnlocksNext()
        {
            string dataDir = TestGame.NewDataDir();
            string output = Play(dataDir,
                "call ParkingGame.Levels.LevelLoader.LoadLevel game", "frames 3",
                "click GameManager GameManager.StartGame", "frames 30", "car collide", "click GameManager GameManager.FinishGame Success", "frames 12",
                "inspect EndGameMenuMulti",
                "click GameManager GameManager.RestartLevel", "inspect EndGameMenuMulti", "click GameManager GameManager.StartGame", "frames 5",
                "click CrashHandling CrashHandling.HandleCrash", "click CrashHandling CrashHandling.EndGame", "frames 12");
            Assert.Contains("Game finished: Success time 5.00 stars 3 score 3950", output);
            Assert.Contains("EndGameMenuMulti: active True", output);
            Assert.Contains("EndGameMenuMulti: active False", output);
            Assert.Contains("Analytics: RESTARTED", output);
            Assert.Contains("Game finished: Failed time 0.50 stars 0 score 0", output);
            string scores = File.ReadAllText(Path.Combine(dataDir, "Scores", "Classic_Normal_Pickup"));
            Assert.Contains("{\"LevelName\":\"level01\",\"LevelState\":\"Done\",\"StarCount\":3,\"ScoreBest\":3950}", scores);
            Assert.Contains("{\"LevelName\":\"level02\",\"LevelState\":\"Unlocked\",", scores);
        }

        [Fact]
        public void ElementsFollowGameStart()
        {
            string output = Play(TestGame.NewDataDir(),
                "call ParkingGame.Levels.LevelLoader.LoadLevel game", "frames 3", "inspect Hud", "inspect TapToStart",
                "click GameManager GameManager.StartGame", "inspect Hud", "inspect TapToStart");
            Assert.Contains("Hud: active False", output);
            Assert.Contains("TapToStart: active False", output);
            Assert.True(output.IndexOf("Hud: active False") < output.IndexOf("Hud: active True"));
        }

        [Fact]
        public void ElementShowsOnlyForItsGameplayTypes()
        {
            TestGame.Start();
            LevelSettings settings = GameSettings.Instance.levelSettings;
            GameplayType before = settings.GameplayType;
            var badge = new GameObject("TestBadge");
            badge.SetActive(false);
            badge.AddComponent<ShowElementWithGameplayType>().gameplayTypesEnabled = new[] { GameplayType.SinglePlayerChallenge };
            try
            {
                badge.SetActive(true);
                settings.GameplayType = GameplayType.SinglePlayerChallenge;
                Assert.True(badge.activeSelf);
                settings.GameplayType = GameplayType.Tutorial;
                Assert.False(badge.activeSelf);
            }
            finally
            {
                settings.GameplayType = before;
                Object.Destroy(badge);
            }
        }

        [Fact]
        public void PublicLevelScoreIsACopyOfTheRunsScore()
        {
            var score = new LevelScore(true, 30f, new[] { 20f, 40f }, new LevelScoreData { LevelState = LevelState.Done, ScoreBest = 5000 });
            var copy = new PublicLevelScore(score);
            Assert.Equal(new object[] { 2700, false, false, false, 2, 30f },
                new object[] { copy.finalScore, copy.isHighscore, copy.isFirst, copy.AllStars, copy.StarCount, copy.ScoredTime });
        }

        [Fact]
        public void SceneryComesFromLevelThenModeThenStoredValue()
        {
            TestGame.Start();
            var settings = new LevelSettings();
            var seen = new List<string>();
            settings.GameModeChanged += mode => seen.Add(mode + ":" + settings.SceneryName);
            try
            {
                settings.SceneryName = "Stored";
                settings.LevelName = "level03";
                Assert.Equal("Harbor", settings.SceneryName);
                settings.LevelName = "level01";
                Assert.Equal("City", settings.SceneryName);
                settings.GameMode = GameMode.Expert;
                settings.GameMode = GameMode.Sandbox;
                Assert.Equal(new[] { "Expert:Desert", "Sandbox:Stored" }, seen);
                Assert.True(settings.IsModeSandbox());
                settings.GameMode = GameMode.Classic;
                Assert.False(settings.IsModeSandbox());
                string scenery;
                Assert.False(GameConfigDataManager.Instance.Config.TryGetSceneryName(GameMode.Sandbox, "level01", out scenery));
                object reward;
                Assert.True(GameConfigDataManager.Instance.Config.TryGetCustomParameter(GameMode.Expert, "level02", "reward", out reward));
                Assert.Equal(250, (int)reward);
            }
            finally
            {
                GameConfigDataManager.Instance.LoadGameModeConfig(GameSettings.Instance.levelSettings.GameMode);
            }
        }

        [Theory]
        [InlineData(true, 20f, 3, 3800)]
        [InlineData(true, 40.5f, 1, 1595)]
        [InlineData(false, 10f, 0, 0)]
        public void StarsAndPointsFollowTheLevelsTimeLimits(bool success, float time, int stars, int points)
        {
            var score = new LevelScore(success, time, new[] { 20f, 40f }, new LevelScoreData { LevelState = LevelState.Unlocked });
            Assert.Equal(stars, score.StarCount);
            Assert.Equal(points, score.finalScore);
            Assert.Equal(success, score.isFirst && score.isHighscore);
        }

        [Fact]
        public void ScoresKeepTheBestAndUnlockTheNextLevelOnce()
        {
            TestGame.Start();
            var manager = LevelScoreDataManager.Instance;
            var unlocked = new List<int>();
            System.Action<GameMode, GameDifficulty, VehicleType, int> handler = (m, d, v, i) => unlocked.Add(i);
            manager.LevelUnlocked += handler;
            try
            {
                Assert.Equal(new[] { LevelState.Unlocked, LevelState.Locked }, Load(manager).Select(x => x.LevelState));
                Save(manager, false, 9f);
                Assert.Equal(new[] { LevelState.NOT_DONE, LevelState.Locked }, Load(manager).Select(x => x.LevelState));
                Save(manager, true, 10f);
                Save(manager, true, 30f);
                var scores = Load(manager);
                Assert.Equal(new[] { LevelState.Done, LevelState.Unlocked }, scores.Select(x => x.LevelState));
                Assert.Equal(3, scores[0].StarCount);
                Assert.Equal(3900, scores[0].ScoreBest);
                Assert.Equal(new[] { 1 }, unlocked);
            }
            finally
            {
                manager.LevelUnlocked -= handler;
            }
        }

        static void Save(LevelScoreDataManager manager, bool success, float time)
        {
            manager.SaveScore(GameMode.Expert, GameDifficulty.Normal, VehicleType.Truck, 0, new LevelScore(success, time, new[] { 20f, 40f }, Load(manager)[0]));
        }

        static List<LevelScoreData> Load(LevelScoreDataManager manager)
        {
            return manager.LoadModeScores(GameMode.Expert, GameDifficulty.Normal, VehicleType.Truck);
        }
    }
}
