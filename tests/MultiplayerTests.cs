using System.IO;
using Xunit;

namespace Tests
{
    public class MultiplayerTests
    {
        /// <summary>Runs the example from the main menu (no first-start launch), Classic level02 unlocked by its unlock popup's ad.</summary>
        static string Play(params string[] actions)
        {
            string dir = TestGame.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return TestGame.Run("frames 3\nclick UnlockLevel UnlockLevel.Open 2\nclick UnlockLevel UnlockLevel.UnlockWithVideoAd\n" + string.Join("\n", actions) + "\n", dir);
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
                "click GameManager GameManager.StartGame\nframes 20", WindowsTests.CloseMultiplayerOffline);
            Assert.Contains("HANDLE BACK TO MAP SCREEN EVENT", output);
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
        public void ChallengeScreenRefusesALockedLevelAndShowsTimesToBeat()
        {
            string output = Play("click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level04\ninspect PopupText\ninspect CareerWindow",
                Career + "inspect RewardPanel");
            Assert.Contains("text=LOCKED: unlock this level to play its challenges", output);
            Assert.Contains("CareerWindow: active False", output);
            Assert.Contains("text=GOLD 00:23.00, SILVER 00:35.00, BRONZE 00:43.00", output);
        }

        /// <summary>Offline, another level's challenge screen switched to rankings shows none of the level before.</summary>
        [Fact]
        public void ChallengeScreenShowsNoRankingsOfAnotherLevel()
        {
            string output = Play(Challenge("Bronze", 20), Continue, Career + "frames 1\ninspect RegularCareerViewRankings\noffline",
                "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01\nclick CareerWindow CareerWindowControl.RankingsButton",
                "frames 1\ninspect RegularCareerViewRankings\ninspect RankingError");
            Assert.Contains("text=1. You 00:20.00\n", output);
            Assert.Contains("text=NO RANKINGS\n> inspect RankingError\nRankingError: active True", output);
        }

        const string RewardPopupState = "click RankingEndedReward MenuWindow.get_CurrentMenuState";

        /// <summary>
        /// The map's help OK first hides the AMPWF windows; a ranking ending meanwhile opens its reward popup once the help
        /// closes; the popup's button pays the reward (first place: 300).
        /// </summary>
        [Fact]
        public void RankingRewardPopupOpensAfterTheHelpClosesAndItsButtonCollects()
        {
            string output = Play(Challenge("Bronze", 20), Continue, Career + HelpOk + "inspect CareerWindow\nranking end\nframes 5", RewardPopupState,
                HelpOk + "frames 10", RewardPopupState, "click RankingEndedNoReward MenuWindow.get_CurrentMenuState",
                "click CollectRewardsButton Button.Press\nframes 5", RewardPopupState);
            Assert.Contains("CareerWindow: active False", output);
            Assert.Contains("= Closed\n> " + HelpOk + "Button LevelsMapHelpOk", output);
            Assert.Contains("CurrentMenuState\n= Open\n> click RankingEndedNoReward MenuWindow.get_CurrentMenuState\n= Closed", output);
            Assert.Contains("Currency: 325", output);
            Assert.EndsWith("= Closed\n", output);
        }
    }
}
