using System;
using System.Linq;

namespace AMPWF
{
    public static class AMPWFRequests
    {
        /// <summary>
        /// The best count runs of a category, of all players or of one country, with the player's
        /// own best and the number of runs ranked. Rankings here have no weekly end.
        /// </summary>
        public static Request GetGlobalHighscores(Action<Ranking[], Ranking, int, int?, int?> onSuccess, string category, int count, string country)
        {
            return new Request(() =>
            {
                var rankings = MultiplayerServer.GetHighscores(category, country);
                onSuccess(rankings.Take(count).ToArray(), rankings.FirstOrDefault(r => r.name == PlayerProfile.playerName), rankings.Length, null, null);
                return true;
            });
        }
    }
}
