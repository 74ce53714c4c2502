using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// Fetches the challenge screen's rankings: of its category, for the selected tab, each time the
    /// screen opens.
    /// </summary>
    public class ChallengeModeScreenControl : MonoBehaviour
    {
        public RankingsList list;
        public bool isHidden;
        ChallengeRankingFilter filter;
        List<Ranking> rankings = new List<Ranking>();
        bool refreshNeeded = true;

        /// <summary>
        /// A locked category is refused. Until the fetch answers, rankings of another category, or from
        /// before a challenge started since, are not shown.
        /// </summary>
        public void Show(string category)
        {
            if (!AMPWFHandler.OnIsCategoryUnlocked(category))
            {
                ScreenControl.Instance.popupWindowControl.Show("locked", "LOCKED: unlock this level to play its challenges");
                return;
            }
            // The map is obscured under the challenge screen and the windows it opens (back closes both).
            MenuManager.Instance.OpenMenu("LevelsMapObscurer");
            refreshNeeded |= category != AMPWFManager.Instance.categoryToShowChallenges;
            if (refreshNeeded)
            {
                rankings = new List<Ranking>();
            }
            AMPWFManager.Instance.categoryToShowChallenges = category;
            var career = ScreenControl.Instance.careerWindowControl;
            career.Show(rankings, ChangeRanking);
            isHidden = !career.isActiveAndEnabled;
            if (!isHidden)
            {
                list.Show(rankings);
                RefreshRankings();
            }
        }

        void ChangeRanking(ChallengeRankingFilter filter)
        {
            this.filter = filter;
            RefreshRankings();
        }

        public void RefreshButton()
        {
            RefreshRankings();
        }

        public void LoginToFB()
        {
            AMPWFManager.Instance.fbHandler.Login();
        }

        public void InviteFriends()
        {
            if (PluginManager.IsFacebookLoggedIn())
            {
                AMPWFManager.Instance.fbHandler.CallAppRequestAsFriendSelector();
            }
            else
            {
                ScreenControl.Instance.careerWindowControl.ShowLoginPopup();
            }
        }

        public void SetRefreshFlags()
        {
            refreshNeeded = true;
        }

        /// <summary>
        /// Friends rankings need a Facebook log-in: without one the login popup opens instead.
        /// </summary>
        public void RefreshRankings()
        {
            var career = ScreenControl.Instance.careerWindowControl;
            if (filter == ChallengeRankingFilter.Friends && !PluginManager.IsFacebookLoggedIn())
            {
                career.ShowLoginPopup();
                return;
            }
            refreshNeeded = false;
            var request = AMPWFRequests.GetGlobalHighscores(GotRankings, AMPWFManager.Instance.categoryToShowChallenges, MultiplayerSettings.topScores,
                filter == ChallengeRankingFilter.Country ? PlayerProfile.country : null);
            request.RequestFailed += () =>
            {
                refreshNeeded = true;
                career.DisplayError(true);
            };
            request.RequestSucceeded += () => career.DisplayError(false);
            Client.Instance.requestQueue.Add(request);
        }

        void GotRankings(Ranking[] rankings, Ranking userRanking, int totalRecordsCount, int? secondsToEnd, int? week)
        {
            this.rankings = rankings.ToList();
            if (!isHidden)
            {
                list.Show(this.rankings);
            }
        }
    }
}
