using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class MenusTests
    {
        const string ExitPopup = "Popup: Exit Game";

        /// <summary>Runs the example from the menu scene (the first-start skip to a level turned off).</summary>
        static string Run(params string[] actions)
        {
            var dir = TestGame.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false}");
            return TestGame.Run(string.Join("\n", actions) + "\n", dir);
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

        [Fact]
        public void BackWithAPopupOpenClosesOnlyThatPopup()
        {
            var output = Run("key Menu", "frames 5", "click MenuManager MenuManager.OpenMenu CloudInfo true", "frames 5",
                "key Escape", "frames 5", "inspect CloudInfo", "inspect Settings");
            Assert.Equal("False", Shown(output, "CloudInfo"));
            Assert.Equal("True", Shown(output, "Settings"));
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
        public void MenuKeyOpensSettingsOverTheMenuAndBackClosesIt()
        {
            var output = Run("key Menu", "frames 5", "inspect Settings", "key Escape", "frames 5", "inspect Settings", "inspect MainMenu");
            Assert.Contains("Analytics: MAIN_MENU_OPTIONS", output);
            Assert.Equal("True False", Shown(output, "Settings"));
            Assert.Equal("True", Shown(output, "MainMenu"));
            Assert.Equal(0, Count(output, ExitPopup));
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
        /// level; back from it, or from the shop over it, goes to the menu.
        /// </summary>
        [Fact]
        public void GameModeAndEndScreenEventsThenOneBackToTheMenu()
        {
            var output = Run(Playing.Concat(new[] { "key Escape", "frames 5", "click GameModeButton Button.Press", "frames 5", "key Escape", "frames 5",
                "inspect PauseMenu", "key Escape", "frames 5", "inspect PauseMenu", "click GameManager GameManager.FinishGame Success", "frames 30",
                "click ShareButton Button.Press", "click UnlockLevel UnlockLevel.Open 3", Unlock, "click ShopButton Button.Press", "key Escape", "frames 5",
                "inspect LevelsMap" }).ToArray());
            foreach (string e in new[] { "RESTART_GAME_MODE_OPENED {GameMode=Classic", "END_SCREEN_SHARE_LEVEL {LevelIndex=1}", "END_SCREEN_NEXT_LEVEL {LevelID=3}",
                "VIDEO_AD_SKIP_LEVEL {GameMode=Classic", "END_SCREEN_STORE_LEVEL {LevelIndex=1}", "BACK_TO_MAIN_MENU_SUCCESS_LEVEL" })
            {
                Assert.Contains("Analytics: " + e, output);
            }
            Assert.Equal("True False", Shown(output, "PauseMenu"));
            Assert.Equal("True", Shown(output, "LevelsMap"));
        }

        [Fact]
        public void HeldAdIgnoresBackUntilCancelledAndAFailedAdUnlocksNothing()
        {
            var output = Run("key Menu", "frames 5", "ad held", Unlock, "key Escape", "frames 5", "inspect Settings", "ad cancelled",
                "key Escape", "frames 5", "inspect Settings", "ad failed", Unlock);
            Assert.Equal("True False", Shown(output, "Settings"));
            Assert.Contains("Analytics: VIDEO_AD_CANCEL_UNLOCK_LEVEL", output);
            Assert.Contains("Analytics: VIDEO_AD_FAIL_UNLOCK_LEVEL", output);
            Assert.DoesNotContain("VIDEO_AD_SUCCESS", output);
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

        [Fact]
        public void BackCommandClosesTheTopPopupFirst()
        {
            var output = Run("key Menu", "frames 5", "click MenuManager MenuManager.OpenMenu CloudInfo true", "frames 5",
                "click SettingsBack Button.Press", "frames 5", "inspect CloudInfo", "inspect Settings",
                "click SettingsBack Button.Press", "frames 5", "inspect Settings", "inspect MainMenu");
            Assert.Equal("False", Shown(output, "CloudInfo"));
            Assert.Equal("True False", Shown(output, "Settings"));
            Assert.Equal("True", Shown(output, "MainMenu"));
        }
    }
}
