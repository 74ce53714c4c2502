using System.Collections.Generic;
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
        public void MenuKeyOpensSettingsAndBackReturnsToTheMenuUnderIt()
        {
            var output = Run("key Menu", "frames 5", "inspect Settings", "inspect MainMenu", "key Escape", "frames 5", "inspect Settings", "inspect MainMenu");
            Assert.Contains("Analytics: MAIN_MENU_OPTIONS", output);
            Assert.Equal("True False", Shown(output, "Settings"));
            Assert.Equal("False True", Shown(output, "MainMenu"));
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

        [Fact]
        public void BackOnEndScreenClosesItsPopupThenGoesToTheMenu()
        {
            var output = Run(Playing.Concat(new[] { "click GameManager GameManager.FinishGame Success", "frames 30", "inspect EndGameMenuMulti",
                "key Escape", "frames 5", "inspect EndGameMenuMulti", "key Escape", "frames 5", "inspect LevelsMap" }).ToArray());
            Assert.Equal("True False", Shown(output, "EndGameMenuMulti"));
            Assert.Equal(2, Count(output, "SCENE LOADING FINISHED menu"));
            Assert.Contains("BACK_TO_MAIN_MENU_SUCCESS_LEVEL", output);
            // Back from the game scene to the menu opens the map (previous scene = game).
            Assert.Equal("True", Shown(output, "LevelsMap"));
        }

        [Fact]
        public void BackDuringVideoAdIsIgnored()
        {
            var output = Run("key Menu", "frames 5", "call VideoAdRequest.HostHoldAds true", "call VideoAdRequest.ShowVideoAdOnly CRASH",
                "key Escape", "key Escape", "frames 5", "inspect Settings", "call VideoAdRequest.HostFinishAd", "key Escape", "frames 5", "inspect Settings");
            Assert.Equal("True False", Shown(output, "Settings"));
        }

        [Fact]
        public void PrefSetByOkButtonStopsHelpFromShowingOnTheMap()
        {
            string openMap = "click MenuManager MenuManager.OpenMenu LevelsMap true";
            var output = Run(openMap, "frames 5", "inspect LevelsMapHelp", "click LevelsMapHelpOk Button.Press", "frames 5", "inspect LevelsMapHelp",
                "inspect LevelsMap", "key Escape", "frames 5", openMap, "frames 5", "inspect LevelsMapHelp", "inspect LevelsMap");
            Assert.Equal("True False False", Shown(output, "LevelsMapHelp"));
            // The OK button's MenuBackCommand closed only the help popup.
            Assert.Equal("True True", Shown(output, "LevelsMap"));
        }

        [Fact]
        public void BackCommandClosesTopPopupFirstThenTheWindow()
        {
            var output = Run("key Menu", "frames 5", "click MenuManager MenuManager.OpenMenu CloudInfo true", "frames 5",
                "click SettingsBack Button.Press", "frames 5", "inspect CloudInfo", "inspect Settings",
                "click SettingsBack Button.Press", "frames 5", "inspect Settings", "inspect MainMenu");
            Assert.Equal("False", Shown(output, "CloudInfo"));
            Assert.Equal("True False", Shown(output, "Settings"));
            Assert.Equal("True", Shown(output, "MainMenu"));
        }

        [Fact]
        public void MenuOpensOverTimeAndClosesAtOnceWithoutAnimation()
        {
            TestGame.Start();
            TestGame.Frames(5);
            var manager = MenuManager.Instance;
            var settings = manager.GetMenu("Settings");
            var under = manager.CurrentMenu;
            var events = new List<string>();
            System.Action<MenuWindow> open = m => events.Add("open " + m.name), opened = m => events.Add("opened " + m.name), closed = m => events.Add("closed " + m.name);
            manager.MenuOpen += open;
            manager.MenuOpened += opened;
            manager.MenuClosed += closed;
            try
            {
                manager.OpenMenu("Settings");
                Assert.Equal(MenuWindow.MenuState.Opening, settings.CurrentMenuState);
                Assert.Same(settings, manager.CurrentMenu);
                TestGame.Frames(1);
                Assert.Equal(MenuWindow.MenuState.Opening, settings.CurrentMenuState);
                TestGame.Frames(3);
                Assert.Equal(MenuWindow.MenuState.Open, settings.CurrentMenuState);
                manager.CloseMenu("Settings", false);
                Assert.Equal(MenuWindow.MenuState.Closed, settings.CurrentMenuState);
                Assert.False(settings.gameObject.activeSelf);
                Assert.Equal(under, manager.CurrentMenu);
                Assert.Equal(new[] { "open Settings", "opened Settings", "closed Settings" }, events.Where(e => e.EndsWith("Settings")));
            }
            finally
            {
                manager.MenuOpen -= open;
                manager.MenuOpened -= opened;
                manager.MenuClosed -= closed;
            }
        }
    }
}
