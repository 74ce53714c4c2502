namespace PluginAgents.ValvitixAsyncMultiplayer
{
    /// <summary>
    /// Modes and levels never picked for a random match: free driving has no time to beat, and the
    /// first level only teaches the controls.
    /// </summary>
    public static class ValvitixAsyncMultiplayerData
    {
        public struct IgnoredLevel
        {
            public GameMode gameMode;
            public string levelName;
        }

        public static readonly GameMode[] ignoredGameModes = { GameMode.Sandbox };

        public static readonly IgnoredLevel[] ignoredLevels = { new IgnoredLevel { gameMode = GameMode.Classic, levelName = "level01" } };
    }
}
