using System.IO;
using System.Linq;
using System.Reflection;
using PluginAgents.ValvitixAsyncMultiplayer;
using Xunit;

namespace Tests
{
    public class MultiplayerTests
    {
        /// <summary>Runs the example from the main menu (no first-start launch).</summary>
        static string Play(params string[] actions)
        {
            string dir = TestGame.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return TestGame.Run("frames 3\n" + string.Join("\n", actions) + "\n", dir);
        }

        /// <summary>A challenge of Classic level02 (reward 100; ghosts 43 s, 35 s, 23 s) driven for seconds s.</summary>
        static string Challenge(string type, int seconds, string result = "Success", string extra = "")
        {
            return Career + "click CareerWindow CareerWindowControl." + type +
                "Button\nclick ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton\nframes 10\nclick GameManager GameManager.StartGame\n" + extra +
                "frames " + seconds * 10 + "\nclick GameManager GameManager.FinishGame " + result + "\nframes 30\ninspect ResultDetails";
        }

        const string Career = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02\n";
        const string HelpOk = "click LevelsMapHelpOk Button.Press\n";
        const string Continue = "click ResultWindow ResultWindowControl.ContinueButton\nframes 10";

        [Fact]
        public void BronzeChallengeWonPaysRewardAndShowsResult()
        {
            string output = Play(Challenge("Bronze", 20));
            Assert.Contains("MultiplayerServer: score 0.05 (00:20.00) in Classic_level02", output);
            Assert.Contains("Currency: 25", output);
            Assert.Contains("text=level02: you 00:20.00, Bronze Challenge 00:43.00, reward 25", output);
        }

        [Fact]
        public void ChallengeLostOrFailedPaysNothing()
        {
            string output = Play(Challenge("Gold", 30), "click ResultWindow ResultWindowControl.RematchButton\nframes 10",
                "click GameManager GameManager.StartGame\nframes 5\nclick GameManager GameManager.FinishGame Failed\nframes 30\ninspect ResultDetails");
            Assert.Contains("text=level02: you 00:30.00, Gold Challenge 00:23.00, reward 0", output);
            Assert.Contains("score 0 (Unfinished)", output);
            Assert.Contains("text=level02: you Unspecified, Gold Challenge 00:23.00, reward 0", output);
            Assert.DoesNotContain("Currency: ", output);
        }

        /// <summary>Opens the battle screen and starts a random battle (the reported bronze run is its opponent).</summary>
        const string RandomBattle = "click MultiplayerMenuButton Button.Press\n"
            + "click BattleWindow BattleWindowControl.StartBattleRandomButton\nframes 10";

        [Fact]
        public void BattleRacesReportedGhostAndReportsScoreFromTime()
        {
            string output = Play(Challenge("Bronze", 20), Continue, RandomBattle,
                "click GameManager GameManager.StartGame\nframes 150\ncar collide\nclick GameManager GameManager.FinishGame Success\nframes 30");
            Assert.Contains("primaryData = Classic;level02;Pickup;", output);
            Assert.Contains("RECEIVED GHOST TIME: 00:20.00", output);
            // 15 s plus a 2 s collision penalty: score 1/17.
            Assert.Contains("MultiplayerServer: score 0.05882353 (00:17.00) in Classic_level02", output);
        }

        [Fact]
        public void QuittingBattleReportsRageQuit()
        {
            string output = Play(Challenge("Bronze", 20), Continue, RandomBattle,
                "click GameManager GameManager.StartGame\nframes 20\ncall AMPWFHandler.OnBackToMapScreen\nframes 10");
            Assert.Contains("MultiplayerServer: score 0 () in Classic_level02", output);
        }

        [Fact]
        public void RewardTiersPayOnlyStarsNotYetEarned()
        {
            // 50 s: one star; gold then pays silver's 25 + gold's 50; bronze 0.
            string output = Play(Challenge("Bronze", 50), Continue, Challenge("Gold", 20), Continue, Challenge("Bronze", 10));
            Assert.Contains("reward 0", output.Substring(0, output.IndexOf("Gold Challenge")));
            Assert.Contains("Gold Challenge 00:23.00, reward 75", output);
            Assert.Contains("Bronze Challenge 00:43.00, reward 0", output.Substring(output.LastIndexOf("inspect ResultDetails")));
        }

        [Fact]
        public void UpgradePropositionGoesToTheMenuWithoutTheMap()
        {
            string output = Play(Challenge("Gold", 30), "inspect UpgradeProposition",
                "click ResultWindow ResultWindowControl.UpgradeButton\nframes 10", "click LevelsMap MenuWindow.get_CurrentMenuState");
            Assert.Contains("UPGRADE_PROPOSITION_SHOWN", output);
            Assert.Contains("UpgradeProposition: active True", output);
            Assert.Contains("UPGRADE_PROPOSITION_ACCEPTED", output);
            Assert.Contains("get_CurrentMenuState\n= Closed", output);
        }

        [Fact]
        public void CategoryUnlockedAndTimeToBeat()
        {
            string output = Play("call AMPWFHandler.OnIsCategoryUnlocked Classic_level01", "call AMPWFHandler.OnIsCategoryUnlocked Classic_level04",
                "call AMPWFHandler.OnIsCategoryUnlocked Foo_level01", "call AMPWFHandler.OnGetChallengeTimeToBeat Expert_level01 SILVER",
                "call AMPWFHandler.OnGetChallengeTimeToBeat Sandbox_level01 GOLD");
            Assert.Equal(new[] { "True", "False", "False", "00:35.00", "" },
                output.Split('\n').Where(l => l.StartsWith("= ") || l == "=").Select(l => l.Substring(1).Trim()));
        }

        [Fact]
        public void BackHidesAMPWFWindowsThenRankingResetOpensRewardPopup()
        {
            string output = Play(Challenge("Bronze", 20), Continue, Career + HelpOk + "call AMPWF.ScreenControl.IsAnyWindowActive", HelpOk + "frames 5",
                "call AMPWF.MultiplayerServer.EndRanking\nframes 5", "click RankingEndedReward MenuWindow.get_CurrentMenuState",
                "click RankingEndedNoReward MenuWindow.get_CurrentMenuState", "call AMPWF.RewardManager.CollectRewards");
            Assert.Contains("IsAnyWindowActive\n= False", output);
            Assert.Contains("MenuWindow.get_CurrentMenuState\n= Open\n> click RankingEndedNoReward MenuWindow.get_CurrentMenuState\n= Closed", output);
            Assert.Contains("Currency: 325", output);
        }

        [Fact]
        public void PrimaryDataAndCategoryReadBackWhatIsWritten()
        {
            var data = new MultiplayerData { gameMode = GameMode.Expert, levelName = "level02", enemyVehicle = Garage.VehicleType.Van, randomSeed = 7 };
            MultiplayerData read;
            Assert.True(MultiplayerData.TryParsePrimaryData(data.GeneratePrimaryData(), "Expert_level02", out read));
            Assert.Equal(new object[] { GameMode.Expert, "level02", Garage.VehicleType.Van, 7 }, new object[] { read.gameMode, read.levelName, read.enemyVehicle, read.randomSeed });
            Assert.False(MultiplayerData.TryParsePrimaryData(data.GeneratePrimaryData(), "Expert_level01", out read));
            Assert.False(MultiplayerData.TryParsePrimaryData("Expert;level02;Bus;7", "Expert_level02", out read));
            Assert.False(MultiplayerData.TryParsePrimaryData(null, "Expert_level02", out read));
            GameMode mode;
            string level;
            Assert.True(MultiplayerData.TryParseCategory("Classic_level_1", out mode, out level));
            Assert.Equal((GameMode.Classic, "level_1"), (mode, level));
            Assert.False(MultiplayerData.TryParseCategory("Foo_level01", out mode, out level));
            Assert.False(MultiplayerData.TryParseCategory("Classic_", out mode, out level));
            Assert.False(MultiplayerData.TryParseCategory("1_level01", out mode, out level));
        }

        [Fact]
        public void RandomMatchSkipsIgnoredModesAndLevels()
        {
            TestGame.Start();
            var type = typeof(ValvitixAsyncMultiplayerManager);
            object manager = type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            MethodInfo select = type.GetMethod("SelectRandomMatchData", BindingFlags.NonPublic | BindingFlags.Instance);
            var picked = Enumerable.Range(0, 300).Select(i => (MultiplayerData)select.Invoke(manager, null))
                .Select(d => d.gameMode + "_" + d.levelName).Distinct().OrderBy(c => c);
            Assert.Equal(new[] { "Classic_level02", "Classic_level03", "Classic_level04", "Expert_level01", "Expert_level02" }, picked);
        }
    }
}
