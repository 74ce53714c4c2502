using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    /// <summary>
    /// Shows the single-player panel ("Single") or the rankings; children "RankingError",
    /// "MultiplayerButton", the popups, and the mission label (blue for rankings) under "Header".
    /// </summary>
    public class CareerWindowView : WindowView
    {
        public GameObject missionLabel;
        public Text missionText;
        public RankingsList carrerRankingsList;
        public GameObject loginPopup, labels, inviteFriendsPopup, noFriendsPopup;

        /// <summary>
        /// The ranking game opens once the player has a run ranked in the list shown.
        /// </summary>
        public bool rankingGameActive
        {
            get { return carrerRankingsList.rankings.Any(r => r.name == PlayerProfile.playerName); }
        }

        public void EnableMultiplayerButton(bool enabled)
        {
            ShowChild("MultiplayerButton", enabled);
        }

        public void ShowSingle()
        {
            SwitchToBlue(false);
            SetSingleState();
        }

        public void ShowRankings(List<Ranking> rankings)
        {
            SwitchToBlue(true);
            carrerRankingsList.Show(rankings);
            SetRankingState();
        }

        public void DisplayError(bool enabled)
        {
            ShowChild("RankingError", enabled);
        }

        public void SwitchToBlue(bool blue)
        {
            missionLabel.transform.Find("BlueBackground").gameObject.SetActive(blue);
            missionLabel.transform.Find("YellowBackground").gameObject.SetActive(!blue);
        }

        public void SetSingleState()
        {
            SetState(false);
        }

        public void SetRankingState()
        {
            SetState(true);
        }

        void SetState(bool ranking)
        {
            missionText.text = AMPWFManager.Instance.categoryToShowChallenges + (ranking ? " RANKING" : " CHALLENGES");
            ShowChild("Single", !ranking);
            carrerRankingsList.gameObject.SetActive(ranking);
        }
    }
}
