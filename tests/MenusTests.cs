using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class MenusTests
    {
        const string ExitPopup = "Popup: Exit Game";

        /// <summary>Runs the example from the main menu on these actions.</summary>
        static string Run(params string[] actions)
        {
            return TestGame.Run(string.Join("\n", actions) + "\n", TestGame.MenuStart());
        }

        /// <summary>What each `inspect NAME` printed, in order: "True False ...".</summary>
        internal static string Shown(string output, string name)
        {
            return string.Join(" ", Regex.Matches(output, "^" + name + ": active (\\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
        }

        static int Count(string output, string text)
        {
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }

        const string Unlock = "click UnlockLevel UnlockLevel.UnlockWithVideoAd";

        static readonly string[] Playing = { "click MenuManager MenuManager.OpenMenu Levels true\nclick Button_level01 Button.Press", "frames 3", "click GameManager GameManager.StartGame", "frames 2" };

        /// <summary>The menu key opens Settings over the menu; back, or a back button under the top popup, closes only that popup.</summary>
        [Fact]
        public void MenuKeyOpensSettingsAndBackOrItsButtonClosesTheTopPopupFirst()
        {
            const string cloud = "click MenuManager MenuManager.OpenMenu CloudInfo true\nframes 5";
            var output = Run("key Menu", "frames 5", cloud, "key Escape", "frames 5", "inspect CloudInfo", "inspect Settings", cloud,
                "click SettingsBack Button.Press", "frames 5", "inspect CloudInfo", "inspect Settings",
                "click SettingsBack Button.Press", "frames 5", "inspect Settings", "inspect MainMenu");
            Assert.Contains("Analytics: MAIN_MENU_OPTIONS", output);
            Assert.Equal("False False", Shown(output, "CloudInfo"));
            Assert.Equal("True True False", Shown(output, "Settings"));
            Assert.Equal("True", Shown(output, "MainMenu"));
            Assert.Equal(0, Count(output, ExitPopup));
        }

        [Fact]
        public void BackWithNothingOpenAsksToExitAndOnlyYesQuits()
        {
            var output = Run("key Escape", "key Escape", "popup NO", "frames 2", "key Escape", "popup YES", "inspect MainMenu");
            Assert.Equal(2, Count(output, ExitPopup));
            Assert.Equal(1, Count(output, "Application.Quit"));
            Assert.True(output.IndexOf("Application.Quit") > output.IndexOf("> popup YES"));
            Assert.DoesNotContain("> inspect MainMenu", output);
        }

        [Fact]
        public void BackOpensAndClosesPauseMenuInGameAndMenuKeyOnlyOpensIt()
        {
            var output = Run(Playing.Concat(new[] { "key Escape", "frames 5", "inspect PauseMenu", "key Menu", "frames 5", "inspect PauseMenu",
                "key Escape", "frames 5", "inspect PauseMenu", "key Menu", "frames 5", "inspect PauseMenu" }).ToArray());
            Assert.Equal("True True False True", Shown(output, "PauseMenu"));
            Assert.Equal(0, Count(output, ExitPopup));
        }

        /// <summary>
        /// The game-mode menu opens over the pause menu, which back returns to. The end screen is a window: its events carry the
        /// level; its locked level's unlock plays that level; back from the shop over it goes to the menu.
        /// </summary>
        [Fact]
        public void GameModeAndEndScreenEventsThenOneBackToTheMenu()
        {
            const string win = "car speed 10\nframes 70";
            var output = Run(Playing.Concat(new[] { "key Escape", "frames 5", "click GameModeButton Button.Press", "frames 5", "key Escape", "frames 5",
                "inspect PauseMenu", "key Escape", "frames 5", "inspect PauseMenu", win, "click ShareButton Button.Press", "click Button_level03 Button.Press",
                Unlock, "frames 3", "click GameManager GameManager.StartGame", win, "click ShopButton Button.Press", "key Escape", "frames 5",
                "inspect LevelsMap" }).ToArray());
            foreach (string e in new[] { "RESTART_GAME_MODE_OPENED {GameMode=Classic", "END_SCREEN_SHARE_LEVEL {LevelIndex=1}", "END_SCREEN_NEXT_LEVEL {LevelID=3}",
                "VIDEO_AD_SKIP_LEVEL {GameMode=Classic", "END_SCREEN_STORE_LEVEL {LevelIndex=3}", "BACK_TO_MAIN_MENU_SUCCESS_LEVEL" })
            {
                Assert.Contains("Analytics: " + e, output);
            }
            Assert.Equal("True False", Shown(output, "PauseMenu"));
            Assert.Equal("True", Shown(output, "LevelsMap"));
        }

        /// <summary>
        /// A main menu's mode button chooses the mode for the level list; the game-mode menu restarts in a mode, whose levels the
        /// end screen then offers.
        /// </summary>
        [Fact]
        public void ModeButtonsChooseTheModeOfTheLevelsOffered()
        {
            var output = Run("click PlayExpert Button.Press", "inspect Button_level03", "click Button_level01 Button.Press", "frames 3",
                "click GameManager GameManager.StartGame", "key Escape", "frames 5", "click GameModeButton Button.Press", "frames 5",
                "click PlayClassic Button.Press", "frames 5", "click GameManager GameManager.StartGame", "car speed 10", "frames 70",
                "inspect Button_level03", "click Button_level03 Button.Press");
            Assert.Contains("Analytics: PLAY_BUTTON_EXPERT", output);
            Assert.Equal("False True", Shown(output, "Button_level03"));
            Assert.True(output.IndexOf("Level loaded: Classic level01 (City)") > output.IndexOf("Level loaded: Expert level01 (Desert)"));
            Assert.Contains("Game finished: Success", output);
            Assert.Contains("Analytics: END_SCREEN_NEXT_LEVEL {LevelID=3}", output);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Over the unlock popup back asks to exit, but not while its ad is held.</summary>
        [Fact]
        public void HeldAdIgnoresBackUntilCancelledAndAFailedAdUnlocksNothing()
        {
            var output = Run("click MenuManager MenuManager.OpenMenu Levels true\nclick Button_level02 Button.Press", "ad held", Unlock, "key Escape",
                "ad cancelled", "key Escape", "popup NO", "ad failed", Unlock);
            Assert.Equal(1, Count(output, ExitPopup));
            Assert.True(output.IndexOf(ExitPopup) > output.IndexOf("> ad cancelled"));
            Assert.Contains("Analytics: VIDEO_AD_CANCEL_UNLOCK_LEVEL", output);
            Assert.Contains("Analytics: VIDEO_AD_FAIL_UNLOCK_LEVEL", output);
            Assert.DoesNotContain("VIDEO_AD_SUCCESS", output);
            Assert.DoesNotContain("Level loaded", output);
        }

        /// <summary>Back leaves the unlock popup open; its own back button closes it, and back then asks to exit.</summary>
        [Fact]
        public void UnlockPopupBackButtonClosesIt()
        {
            var output = Run("click PlayExpert Button.Press", "frames 2", "click Button_level02 Button.Press", "frames 10", "key Escape", "popup NO",
                "inspect UnlockPopup", "click UnlockPopupBack Button.Press", "frames 5", "inspect UnlockPopup", "key Escape");
            Assert.Equal("True False", Shown(output, "UnlockPopup"));
            Assert.Equal(2, Count(output, ExitPopup));
        }

        /// <summary>The unlock button sits in the unlock popup: with no popup open it can't be pressed, and back still answers.</summary>
        [Fact]
        public void UnlockButtonIsShownOnlyInItsPopup()
        {
            var output = Run(Unlock, "frames 3", "key Escape");
            Assert.Contains("UnlockLevel is not shown", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(1, Count(output, ExitPopup));
        }

        [Fact]
        public void PrefSetByOkButtonStopsHelpFromShowingOnTheMap()
        {
            string openMap = "click MenuManager MenuManager.OpenMenu LevelsMap true";
            var output = Run(openMap, "frames 5", "inspect LevelsMapHelp", "click LevelsMapHelpOk Button.Press", "frames 5", "inspect LevelsMapHelp",
                "inspect LevelsMap", "click MenuManager MenuManager.GoBack true", "frames 5", openMap, "frames 5", "inspect LevelsMapHelp", "inspect LevelsMap");
            Assert.Equal("True False False", Shown(output, "LevelsMapHelp"));
            // The OK button's MenuBackCommand closed only the help popup.
            Assert.Equal("True True", Shown(output, "LevelsMap"));
        }
    }
}
