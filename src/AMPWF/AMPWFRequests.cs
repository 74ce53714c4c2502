using System;
using System.Linq;

namespace AMPWF
{
    public static class AMPWFRequests
    {
        /// <summary>
        /// The best runs of a category (of one country when given); no weekly end here.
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
