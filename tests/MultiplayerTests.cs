using Xunit;

namespace Tests
{
    public class MultiplayerTests
    {
        /// <summary>Runs the example from the main menu on these actions.</summary>
        static string Play(params string[] actions)
        {
            return TestGame.Run("frames 3\n" + string.Join("\n", actions) + "\n", TestGame.MenuStart());
        }

        /// <summary>A challenge of Classic level01 (reward 100; ghosts 45 s, 30 s, 18 s): its 37 m route driven in s seconds.</summary>
        static string Challenge(string type, int seconds)
        {
            return Career + "click CareerWindow CareerWindowControl." + type +
                "Button\nclick ChooseAvatarWindow ChooseAvatarWindowControl.PlayButton\nframes 10\nclick GameManager GameManager.StartGame\ncar speed " +
                37f / seconds + "\nframes " + (seconds * 10 + 30) + "\ninspect ResultDetails";
        }

        const string Career = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01\n";
        const string HelpOk = "click LevelsMapHelpOk Button.Press\n";
        const string Continue = "click ResultWindow ResultWindowControl.ContinueButton\nframes 10";

        [Fact]
        public void BronzeChallengeWonPaysRewardAndShowsResult()
        {
            string output = Play(Challenge("Bronze", 20));
            Assert.Contains("MultiplayerServer: score 0.05 (00:20.00) in Classic_level01", output);
            Assert.Contains("Currency: 25", output);
            Assert.Contains("text=level01: you 00:20.00, Bronze Challenge 00:45.00, reward 25", output);
        }

        /// <summary>A lost challenge, then its rematch crashed and ended, pay nothing; the upgrade offer goes to the menu without the map.</summary>
        [Fact]
        public void ChallengeLostOrFailedPaysNothingAndItsUpgradeOfferLeavesTheMap()
        {
            string output = Play(Challenge("Gold", 20), "inspect UpgradeProposition\nclick ResultWindow ResultWindowControl.RematchButton\nframes 10",
                "click GameManager GameManager.StartGame\ncar speed 0\ncar collide\nclick CrashHandling CrashHandling.EndGame\nframes 30\ninspect ResultDetails",
                "click ResultWindow ResultWindowControl.UpgradeButton\nframes 10\ninspect LevelsMap");
            Assert.Contains("text=level01: you 00:20.00, Gold Challenge 00:18.00, reward 0", output);
            Assert.Contains("UpgradeProposition: active True", output);
            Assert.Contains("score 0 (Unfinished)", output);
            Assert.Contains("text=level01: you Unspecified, Gold Challenge 00:18.00, reward 0", output);
            Assert.DoesNotContain("Currency: ", output);
            Assert.Contains("UPGRADE_PROPOSITION_ACCEPTED", output);
            Assert.Contains("LevelsMap: active False", output);
        }

        /// <summary>
        /// A reported Bronze run, then from the main menu a random battle against it, started.
        /// </summary>
        static readonly string RandomBattle = Challenge("Bronze", 20) + "\n" + Continue + "\n" + HelpOk + "frames 5\nclick LevelsMapBack Button.Press\nframes 5\n"
            + "click MultiplayerMenuButton Button.Press\nclick BattleWindow BattleWindowControl.StartBattleRandomButton\nframes 10\nclick GameManager GameManager.StartGame";

        [Fact]
        public void BattleRacesReportedGhostAndReportsScoreFromTime()
        {
            string output = Play(RandomBattle, "car speed 10\nframes 20\ncar speed 0\ncar collide",
                "click GameStateRecorder GameStateRecorder.Rewind\nframes 10\ncar speed 10\nframes 30");
            Assert.Contains("primaryData = Classic;level01;Pickup;", output);
            Assert.Contains("RECEIVED GHOST TIME: 00:20.00", output);
            // 3.7 s driven plus the crash's 2 s penalty: score 1/5.7.
            Assert.Contains("MultiplayerServer: score 0.1754386 (00:05.70) in Classic_level01", output);
        }

        /// <summary>On a new install, before any challenge screen, a random battle plays the level the settings hold.</summary>
        [Fact]
        public void RandomBattleOnANewInstallPlaysTheSettingsLevel()
        {
            string output = Play("click MultiplayerMenuButton Button.Press\nframes 3\nclick BattleWindow BattleWindowControl.StartNewBattleButton",
                "click BattleWindow BattleWindowControl.StartBattleRandomButton\nframes 10\nclick GameManager GameManager.StartGame\ncar speed 10\nframes 70");
            Assert.Contains("MultiplayerServer: score 0.27027026 (00:03.70) in Classic_level01", output);
        }

        [Fact]
        public void LeavingABattleForTheMenuReportsARageQuit()
        {
            string output = Play(RandomBattle, "car speed 5\nframes 5\nkey Escape\nframes 5\nclick HomeButton Button.Press\nframes 5");
            Assert.Contains("MultiplayerServer: score 0 () in Classic_level01", output);
        }

        /// <summary>A Van rented for a challenge drives that game only: after it, a level of the level list is driven with the Pickup.</summary>
        [Fact]
        public void RentedCarDrivesOnlyItsGame()
        {
            const string avatar = "click ChooseAvatarWindow ChooseAvatarWindowControl.";
            string output = Play(Career + "click CareerWindow CareerWindowControl.GoldButton", avatar + "SelectAvatar Van", avatar + "RentForAdButton",
                avatar + "PlayButton\nframes 10\nclick GameManager GameManager.StartGame\nkey Escape\nframes 5\nclick HomeButton Button.Press\nframes 10",
                HelpOk + "click MenuManager MenuManager.OpenMenu Levels true\nclick Button_level01 Button.Press\nframes 3\nclick GameManager GameManager.StartGame");
            Assert.Contains("Vehicle=Van, Level=1, GameMode_Level=Classic_level01, GameplayType=SinglePlayerChallenge_Gold}", output);
            Assert.Contains("Vehicle=Pickup, Level=1, GameMode_Level=Classic_level01, GameplayType=SinglePlayer}", output);
        }

        [Fact]
        public void RewardTiersPayOnlyStarsNotYetEarned()
        {
            // 50 s: one star; gold then pays silver's 25 + gold's 50; bronze 0.
            string output = Play(Challenge("Bronze", 50), Continue, Challenge("Gold", 10), Continue, Challenge("Bronze", 10));
            Assert.Contains("reward 0", output.Substring(0, output.IndexOf("Gold Challenge")));
            Assert.Contains("Gold Challenge 00:18.00, reward 75", output);
            Assert.Contains("Bronze Challenge 00:45.00, reward 0", output.Substring(output.LastIndexOf("inspect ResultDetails")));
        }

        /// <summary>The career window's own back closes the map's obscurer too, as the avatar window's does: the map's back then leaves the map.</summary>
        [Fact]
        public void CareerWindowsBackClosesTheMapsObscurer()
        {
            string output = Play("click MenuManager MenuManager.OpenMenu LevelsMap true\nframes 5\n" + HelpOk + Career + "frames 3\nclick CareerWindow CareerWindowControl.BackButton",
                "frames 5\ninspect LevelsMapObscurer\nclick LevelsMapBack Button.Press\nframes 5\ninspect LevelsMap");
            Assert.Contains("LevelsMapObscurer: active False", output);
            Assert.Contains("LevelsMap: active False", output);
        }

        [Fact]
        public void ChallengeScreenRefusesALockedLevelAndShowsTimesToBeat()
        {
            string output = Play("click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level04\ninspect PopupText\ninspect CareerWindow",
                "click PopupWindow PopupWindowControl.OkButton", Career + "inspect RewardPanel");
            Assert.Contains("text=LOCKED: unlock this level to play its challenges", output);
            Assert.Contains("CareerWindow: active False", output);
            Assert.Contains("text=GOLD 00:18.00, SILVER 00:30.00, BRONZE 00:45.00", output);
        }

        /// <summary>Offline, another level's challenge screen switched to rankings shows none of the level before.</summary>
        [Fact]
        public void ChallengeScreenShowsNoRankingsOfAnotherLevel()
        {
            string output = Play(Challenge("Bronze", 20), Continue, Career + "frames 1\ninspect RegularCareerViewRankings\noffline",
                "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Expert_level01\nclick CareerWindow CareerWindowControl.RankingsButton",
                "frames 1\ninspect RegularCareerViewRankings\ninspect RankingError");
            Assert.Contains("text=1. You 00:20.00\n", output);
            Assert.Contains("text=NO RANKINGS\n> inspect RankingError\nRankingError: active True", output);
        }

        /// <summary>Each time the challenge screen opens it shows the level's rankings as the server has them.</summary>
        [Fact]
        public void ChallengeScreenShowsTheServersRankingsEachTimeItOpens()
        {
            string output = Play(Challenge("Bronze", 20), Continue, HelpOk + Career + "frames 1\ninspect RegularCareerViewRankings",
                "key Escape\nframes 5\nranking end\nframes 5", Career + "frames 1\ninspect RegularCareerViewRankings");
            Assert.Contains("text=1. You 00:20.00\n", output);
            Assert.EndsWith("text=NO RANKINGS\n", output);
        }

        /// <summary>Over a challenge's result, then over the end screen of level02 won from the level list.</summary>
        [Fact]
        public void RatePopupButtonClosesItAndShowsTheResultAgain()
        {
            const string Reopen = "\ninspect ResultWindow\nclick RatePopupReopen Button.Press\nframes 5\ninspect RatePopup\ninspect ResultWindow\n";
            string output = TestGame.Run(Challenge("Bronze", 10) + Reopen + Continue + "\nclick MenuManager MenuManager.OpenMenu Levels true\nclick Button_level02 Button.Press\nframes 3\n"
                + "click GameManager GameManager.StartGame\ncar speed 10\nframes 70\ninspect RatePopup" + Reopen + "inspect EndGameMenuMulti\n",
                TestGame.MenuStart(0, ", \"SUCCESS_LEVELS_RATE_POPUP\": [1, 2]"));
            Assert.Equal("False True False False", MenusTests.Shown(output, "ResultWindow"));
            Assert.Equal("False True False", MenusTests.Shown(output, "RatePopup"));
            Assert.Contains("EndGameMenuMulti: active True", output);
        }

        /// <summary>
        /// A ranking ending while the map's help is open opens its reward popup once the help closes; the popup's button pays
        /// the reward (first place: 300) and closes it.
        /// </summary>
        [Fact]
        public void RankingRewardPopupOpensAfterTheHelpClosesAndItsButtonCollects()
        {
            string output = Play(Challenge("Bronze", 20), Continue, "ranking end\nframes 5\ninspect LevelsMapHelp", HelpOk + "frames 10\ninspect LevelsMapHelp",
                "click CollectRewardsButton Button.Press\nframes 5\ninspect RankingEndedReward\ninspect LevelsMap");
            Assert.Equal("True False", MenusTests.Shown(output, "LevelsMapHelp"));
            Assert.Contains("Currency: 325", output);
            Assert.Contains("RankingEndedReward: active False", output);
            Assert.Contains("LevelsMap: active True", output);
        }
    }
}
