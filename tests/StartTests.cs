using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// The README's sample, run as the start command runs it: a new install launches into level01, which the car wins;
        /// level02 fails by its crash; back leaves for the menu and asks whether to exit.
        /// </summary>
        [Fact]
        public void TheReadmeSampleWinsTheFirstLevelFailsTheSecondAndAsksToExit()
        {
            string readme = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "README.md"));
            string sample = Regex.Match(readme, "A short sample[^`]*?\n\n((    [^\n]*\n)+)").Groups[1].Value;
            string dir = TestGame.NewDataDir();
            string output = TestGame.Run(Regex.Replace(sample, "^    ", "", RegexOptions.Multiline), dir);
            Assert.Contains("Level loaded: Classic level01 (City)", output);
            Assert.Contains("Game finished: Success time 3.70 stars 3", output);
            Assert.Contains("Level loaded: Classic level02 (City)", output);
            Assert.Contains("Game finished: Failed", output);
            Assert.Contains("Popup: Exit Game - Do you want to exit the game?", output);
            Assert.Contains("{\"LevelName\":\"level01\",\"LevelState\":\"Done\",\"StarCount\":3",
                File.ReadAllText(Path.Combine(dir, "Scores", "Classic_Normal_Pickup")));
        }
    }
}
