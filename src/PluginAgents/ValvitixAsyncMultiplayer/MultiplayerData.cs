using System;
using Garage;

namespace PluginAgents.ValvitixAsyncMultiplayer
{
    /// <summary>
    /// What a reported match needs to be replayed by an opponent: mode, level, the reporter's vehicle
    /// (the opponent's ghost vehicle) and random seed, plus the ghost bytes.
    /// </summary>
    public class MultiplayerData
    {
        public string levelName;
        public GameMode gameMode;
        public VehicleType enemyVehicle;
        public int randomSeed;
        public byte[] additionalData;

        /// <summary>
        /// "&lt;GameMode&gt;;&lt;LevelName&gt;;&lt;VehicleType&gt;;&lt;seed&gt;", read back by TryParsePrimaryData.
        /// </summary>
        public string GeneratePrimaryData()
        {
            return string.Join(";", gameMode, levelName, enemyVehicle, randomSeed);
        }

        /// <summary>
        /// False when the data is not four parts of known names and a number, or belongs to another
        /// category than the one given.
        /// </summary>
        public static bool TryParsePrimaryData(string primaryData, string category, out MultiplayerData data)
        {
            data = null;
            string[] parts = primaryData == null ? new string[0] : primaryData.Split(';');
            GameMode mode;
            VehicleType vehicle;
            int seed;
            if (parts.Length != 4 || !TryParseName(parts[0], out mode) || !TryParseName(parts[2], out vehicle) ||
                !int.TryParse(parts[3], out seed) || category != mode + "_" + parts[1])
            {
                return false;
            }

            data = new MultiplayerData { gameMode = mode, levelName = parts[1], enemyVehicle = vehicle, randomSeed = seed };
            return true;
        }

        /// <summary>
        /// Reads "&lt;GameMode&gt;_&lt;LevelName&gt;"; the mode ends at the first underscore.
        /// </summary>
        public static bool TryParseCategory(string category, out GameMode gameMode, out string levelName)
        {
            gameMode = default(GameMode);
            levelName = null;
            int split = category == null ? -1 : category.IndexOf('_');
            if (split < 0 || split == category.Length - 1 || !TryParseName(category.Substring(0, split), out gameMode))
            {
                return false;
            }

            levelName = category.Substring(split + 1);
            return true;
        }

        static bool TryParseName<T>(string name, out T value) where T : struct
        {
            return Enum.TryParse(name, out value) && Enum.IsDefined(typeof(T), name);
        }
    }
}
