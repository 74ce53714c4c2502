namespace AMPWF
{
    public static class MultiplayerSettings
    {
        public static int topScores = 10;

        /// <summary>
        /// Seconds after which the battle list refreshes itself; 0 or less: never.
        /// </summary>
        public static int timeToAutoRefresh = 30;
    }
}
