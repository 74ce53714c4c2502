using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the program as the example does: in this process (once; the game's singletons are
    /// static), or as a separate example process fed with host actions.
    /// </summary>
    public static class TestGame
    {
        /// <summary>
        /// This run's data folders, removed when the tests end.
        /// </summary>
        static readonly string root = Path.Combine(Path.GetTempPath(), "parking-tests", Guid.NewGuid().ToString("N"));

        static bool started;

        static TestGame()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(root, true);
        }

        public static void Start()
        {
            if (started) return;
            started = true;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", NewDataDir());
            Example.Program.Start();
            Frames(2);
        }

        /// <summary>
        /// The game in this process, in its menu scene.
        /// </summary>
        public static void StartInMenu()
        {
            Start();
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
                Frames(2);
            }
        }

        public static string NewDataDir()
        {
            var dir = Path.Combine(root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A new data folder where the game starts in the main menu (the first start's direct launch
        /// off), with these coins saved and these remote parameters (",\"NAME\": VALUE...").
        /// </summary>
        public static string MenuStart(int coins = 0, string remoteParams = "")
        {
            var dir = NewDataDir();
            File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false" + remoteParams + "}");
            Directory.CreateDirectory(Path.Combine(dir, "Store"));
            File.WriteAllText(Path.Combine(dir, "Store", "StoreData"), "{\"CurrencyCount\":" + coins + "}");
            return dir;
        }

        public static void Frames(int count)
        {
            EngineHost.RunFrames(count);
        }

        /// <summary>Runs one host action in this process and returns what it printed.</summary>
        public static string Do(string action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Example.Program.Execute(action);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>Runs the example as its own process on these actions and returns all it printed.</summary>
        public static string Run(string actions, string dataDir = null)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            info.Environment["PERSISTENT_DATA_PATH"] = dataDir ?? NewDataDir();
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(actions);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
