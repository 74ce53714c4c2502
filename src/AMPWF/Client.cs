/*
 * Wraps each server call in a Request held for the frame loop. Battle fetches store the list in
 * PlayerProfile.currentBattles and raise GotBattlesInfo. A random battle starts the challenge game
 * from inside its request.
 */
using System;
using System.Collections.Generic;

namespace AMPWF
{
    /// <summary>
    /// Requests wait in requestQueue until the next frame, so callers can add callbacks first.
    /// </summary>
    public class Client : AMPWFSingleton<Client>
    {
        public event Action GotBattlesInfo;
        public FBHandler fbHandler = new FBHandler();
        public List<Request> requestQueue = new List<Request>();

        void Update()
        {
            // Copying and clearing first lets a request added during sending wait for the
            // following frame instead of altering the list being iterated.
            var requests = requestQueue.ToArray();
            requestQueue.Clear();
            foreach (var request in requests)
            {
                request.Send();
            }
        }

        Request Queue(Func<bool> ask)
        {
            var request = new Request(ask);
            requestQueue.Add(request);
            return request;
        }

        public Request RefreshBattlesRequest()
        {
            return Queue(GetBattles);
        }

        /// <summary>
        /// A battle in the challenge category, played at once.
        /// </summary>
        public Request PlayRandomBattleRequest()
        {
            return Queue(() =>
            {
                var battle = MultiplayerServer.PlayRandomBattle(AMPWFManager.Instance.categoryToShowChallenges);
                if (battle == null)
                {
                    return false;
                }
                // With no opponent yet, an empty Ranking supplies the run data and the score
                // passed is null.
                var run = battle.opponent ?? new Ranking();
                AMPWFHandler.PlayChallenge(true, battle.opponent != null, run.primaryData, run.additionalData, battle.opponent == null ? (float?)null : run.score, run.name, null, battle.category);
                return true;
            });
        }

        public void CancelBattleRequest(Battle battle)
        {
            Queue(() =>
            {
                MultiplayerServer.CancelBattle(battle.id);
                // Fetching again after cancelling updates currentBattles and notifies
                // GotBattlesInfo listeners of the removal.
                return GetBattles();
            });
        }

        bool GetBattles()
        {
            PlayerProfile.currentBattles = MultiplayerServer.GetBattles();
            if (GotBattlesInfo != null) GotBattlesInfo();
            return true;
        }
    }
}
