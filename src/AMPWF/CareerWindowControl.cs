/*
 * Shows a challenge leaderboard in a regular or an additive view, chosen on each Show from the
 * ChallengeRankingType. The window has global, country and friends tabs and toggles between a
 * single-player medal panel and a ranking list. Refresh, login, invite and ranking loads go to a
 * ChallengeModeScreenControl that Awake finds or creates. Show points that control's list at the
 * active view's rankings. Tab clicks update the tab visuals and hand the chosen filter to a
 * callback supplied by the caller. The gold, silver and bronze buttons store a single-player
 * action, open the avatar chooser and hide this window.
 */
using ParkingGame.Gameplay;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    public class CareerWindowControl : WindowControl
    {
        public enum LeaderboardWindowState : int
        {
            SinglePlayer,
            Ranking,
        }

        public delegate void ChallengeHandler(string id);
        /// <summary>
        /// Called by SetActiveRanking with the filter of the tab that was clicked.
        /// </summary>
        public delegate void ChangeRanking(ChallengeRankingFilter rankingType);

        public LeaderboardWindowState leaderboardWindowState;
        public CareerWindowView regularCareerWindowView, additiveCareerWindowView;
        /// <summary>
        /// The view currently in use. Awake sets it to the regular view, and each Show reassigns it
        /// according to the ranking type.
        /// </summary>
        [HideInInspector]
        public CareerWindowView careerWindowView;
        [HideInInspector]
        public ChallengeModeScreenControl challengeModeScreenControl;
        /// <summary>
        /// Any tab may be left unassigned. Each use is guarded by Unity's object-to-bool check.
        /// </summary>
        public CareerTab globalTab, countryTab, friendsTab, globalTabAdditive, countryTabAdditive, friendsTabAdditive;
        /// <summary>
        /// Called without a null check, so a Show call must supply it before any tab can be
        /// clicked.
        /// </summary>
        public ChangeRanking changeRankingButtonClicked;
        public string challengeName;
        /// <summary>
        /// All three set makes Show open in single-player mode. A non-null bronze reward alone
        /// forces single-player even when rankings were chosen.
        /// </summary>
        public int? goldenReward, silverReward, bronzeReward;
        /// <summary>
        /// Set only by RankingsButton and never cleared here. After the player picks rankings once,
        /// Show stops choosing the mode itself.
        /// </summary>
        public bool manualTabSwitch;
        public List<Ranking> rankingList;
        public RewardSubview rewardPanel;

        /// <summary>
        /// Starts on the regular view so the first Init builds its mission label there. The
        /// ChallengeModeScreenControl lives on its own GameObject kept across scene loads, so it
        /// outlives this window; a window created again uses the one already there.
        /// </summary>
        void Awake()
        {
            careerWindowView = regularCareerWindowView;
            challengeModeScreenControl = FindObjectOfType<ChallengeModeScreenControl>();
            if (challengeModeScreenControl != null)
            {
                return;
            }
            var holder = new GameObject("ChallengeModeScreenControl");
            holder.AddComponent<ChallengeModeScreenControl>();
            DontDestroyOnLoad(holder);
            challengeModeScreenControl = holder.GetComponent<ChallengeModeScreenControl>();
        }

        public void Show(List<Ranking> rankings, ChangeRanking _changeRankingButtonClicked = null, ChallengeRankingType challengeRankingType = ChallengeRankingType.HighscoreRegular)
        {
            // Does nothing at all while a GameManager instance exists.
            if (GameManager.Instance != null)
            {
                return;
            }
            ScreenControl.Instance.chooseAvatarWindowControl.Hide();
            Init();
            rankingList = rankings;
            // A view may override isTakingFullControl before the base Show runs. NoOverride leaves
            // the flag as it was.
            if (challengeRankingType == ChallengeRankingType.HighscoreRegular && regularCareerWindowView.doesOverrideWindowControlTakingControl != WindowView.DoesOverrideWindowControlTakingControl.NoOverride)
            {
                this.isTakingFullControl = regularCareerWindowView.doesOverrideWindowControlTakingControl == WindowView.DoesOverrideWindowControlTakingControl.TakesControl;
            }
            if (challengeRankingType == ChallengeRankingType.HighscoreAdditive && additiveCareerWindowView.doesOverrideWindowControlTakingControl != WindowView.DoesOverrideWindowControlTakingControl.NoOverride)
            {
                this.isTakingFullControl = additiveCareerWindowView.doesOverrideWindowControlTakingControl == WindowView.DoesOverrideWindowControlTakingControl.TakesControl;
            }
            // The parameterless call is the inherited Show; when it reports false, nothing below
            // runs.
            if (!Show())
            {
                return;
            }
            // The view switch happens after Init. The mission label therefore exists only on the
            // view that was current at the first Init, which is the regular view.
            if (challengeRankingType == ChallengeRankingType.HighscoreAdditive)
            {
                careerWindowView = additiveCareerWindowView;
            }
            else
            {
                careerWindowView = regularCareerWindowView;
            }
            challengeModeScreenControl.list = careerWindowView.carrerRankingsList;
            if (_changeRankingButtonClicked != null)
            {
                changeRankingButtonClicked = _changeRankingButtonClicked;
            }
            if (!manualTabSwitch)
            {
                // Example: all three rewards set, or no network, gives single-player with the
                // multiplayer button disabled; otherwise Ranking is chosen with the button
                // enabled.
                if ((goldenReward != null && silverReward != null && bronzeReward != null) || Application.internetReachability == NetworkReachability.NotReachable)
                {
                    leaderboardWindowState = LeaderboardWindowState.SinglePlayer;
                    careerWindowView.EnableMultiplayerButton(false);
                }
                else
                {
                    leaderboardWindowState = LeaderboardWindowState.Ranking;
                    careerWindowView.EnableMultiplayerButton(true);
                }
            }
            if (leaderboardWindowState == LeaderboardWindowState.Ranking)
            {
                // Example: the player chose rankings earlier, but bronzeReward is 100, so the
                // window falls back to the single-player panel.
                if (bronzeReward != null)
                {
                    leaderboardWindowState = LeaderboardWindowState.SinglePlayer;
                    careerWindowView.ShowSingle();
                }
                else
                {
                    careerWindowView.ShowRankings(rankings);
                }
            }
            else
            {
                careerWindowView.ShowSingle();
            }

            rewardPanel.Show(AMPWFManager.Instance.categoryToShowChallenges);
        }

        public void Init()
        {
            if (isInitialized)
            {
                return;
            }

            base.Init();

            // Every tab present gets a callback, and both variants of a tab route to the same
            // button method.
            if (globalTab)
            {
                globalTab.Init(() => GlobalButton());
            }
            if (globalTabAdditive)
            {
                globalTabAdditive.Init(() => GlobalButton());
            }
            if (countryTab)
            {
                countryTab.Init(() => CountryButton());
            }
            if (countryTabAdditive)
            {
                countryTabAdditive.Init(() => CountryButton());
            }
            if (friendsTab)
            {
                friendsTab.Init(() => FriendsButton());
            }
            if (friendsTabAdditive)
            {
                friendsTabAdditive.Init(() => FriendsButton());
            }
            // The label is created far off screen and then placed at the Header's local origin at
            // 0.83 scale.
            careerWindowView.missionLabel = (GameObject)Instantiate(Resources.Load("AMPWFResources/TruckerMissionLabel"), new Vector3(19970f, 30000f, 30000f), Quaternion.identity);
            careerWindowView.missionLabel.transform.SetParent(careerWindowView.transform.Find("Header"));
            careerWindowView.missionLabel.transform.localPosition = new Vector3(0f, 0f);
            careerWindowView.missionLabel.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);
            careerWindowView.missionText = careerWindowView.missionLabel.transform.Find("MissionText").GetComponent<Text>();

            // Marks Global as selected without calling changeRankingButtonClicked, which may not
            // be set yet.
            this.SetActiveTab(ChallengeRankingFilter.Global);

            this.isInitialized = true;
        }

        public void DisplayError(bool enabled)
        {
            careerWindowView.DisplayError(enabled);
        }

        void OnDisable()
        {
            // Marks the shared controller hidden whenever this component is disabled, since that
            // controller lives on past this window.
            if (challengeModeScreenControl != null)
            {
                challengeModeScreenControl.isHidden = true;
            }
        }

        public void PlayButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // The view decides whether the ranking game is open. Otherwise the player is told to
            // beat an opponent in single player first.
            if (careerWindowView.rankingGameActive)
            {
                AMPWFHandler.StartChallengeGame(true);
            }
            else
            {
                ScreenControl.Instance.popupWindowControl.Show("key", @"Play this level in single player mode and beat any opponent to get ranking placement and unlock ranking game");
            }
        }

        public void BackButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // Closing goes through AMPWFHandler rather than this window's own Hide.
            AMPWFHandler.HideChallengeScreen();
        }

        public void GlobalButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            this.SetActiveRanking(ChallengeRankingFilter.Global);
        }

        public void CountryButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            this.SetActiveRanking(ChallengeRankingFilter.Country);
        }

        public void FriendsButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            this.SetActiveRanking(ChallengeRankingFilter.Friends);
        }

        public void RefreshButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            challengeModeScreenControl.RefreshButton();
        }

        public void LoginToFBButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            challengeModeScreenControl.LoginToFB();
        }

        public void InviteAFriendButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            challengeModeScreenControl.InviteFriends();
        }

        public void ShowLoginPopup()
        {
            careerWindowView.loginPopup.SetActive(true);
            careerWindowView.labels.SetActive(false);
        }

        public void ShowInviteFriendsPopup()
        {
            careerWindowView.inviteFriendsPopup.SetActive(true);
        }

        public void ShowNoFriendsPopup()
        {
            careerWindowView.noFriendsPopup.SetActive(true);
        }

        void SetActiveRanking(ChallengeRankingFilter filter)
        {
            // The tab visuals update before the caller's callback loads data for the new filter.
            this.SetActiveTab(filter);
            changeRankingButtonClicked(filter);
        }

        public void SetActiveTab(ChallengeRankingFilter type)
        {
            // In each set, exactly one tab, the one matching the filter, ends up active.
            if (globalTab)
            {
                globalTab.SetActive(type == ChallengeRankingFilter.Global);
            }
            if (globalTabAdditive)
            {
                globalTabAdditive.SetActive(type == ChallengeRankingFilter.Global);
            }
            if (countryTab)
            {
                countryTab.SetActive(type == ChallengeRankingFilter.Country);
            }
            if (friendsTab)
            {
                friendsTab.SetActive(type == ChallengeRankingFilter.Friends);
            }
            if (countryTabAdditive)
            {
                countryTabAdditive.SetActive(type == ChallengeRankingFilter.Country);
            }
            if (friendsTabAdditive)
            {
                friendsTabAdditive.SetActive(type == ChallengeRankingFilter.Friends);
            }
        }

        public void SinglePlayerButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // The colour switch runs even when already in single-player mode; the state and view
            // change only when leaving rankings.
            careerWindowView.SwitchToBlue(false);
            if (leaderboardWindowState == LeaderboardWindowState.Ranking)
            {
                leaderboardWindowState = LeaderboardWindowState.SinglePlayer;
                careerWindowView.SetSingleState();
            }
        }

        public void RankingsButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            careerWindowView.SwitchToBlue(true);
            // Remembered so that later Show calls keep the player's choice.
            this.manualTabSwitch = true;
            if (leaderboardWindowState == LeaderboardWindowState.SinglePlayer)
            {
                leaderboardWindowState = LeaderboardWindowState.Ranking;
                // Rankings are reloaded only when switching from single-player, not on a repeated
                // press.
                challengeModeScreenControl.RefreshRankings();
                careerWindowView.SetRankingState();
            }
        }

        public void GoldButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // Stored rather than run: the action starts the gold challenge for the current
            // category and hides the avatar chooser. BattleWindowControl.Show clears this action
            // if that window opens first.
            MultiplayerState.singlePlayerGameAction = () =>
            {
                AMPWFHandler.OnGoldSingleChallenger(AMPWFManager.Instance.categoryToShowChallenges);
                ScreenControl.Instance.chooseAvatarWindowControl.Hide();
            };
            ScreenControl.Instance.chooseAvatarWindowControl.Show(ConfigurationManager.GetCategory(AMPWFManager.Instance.categoryToShowChallenges), singlePlayer: true, topLineString: "GOLD CHALLENGE");
            // The shared controller is flagged before the window hides, and the overridden Hide
            // also hides the reward panel.
            challengeModeScreenControl.SetRefreshFlags();
            Hide();
        }

        public void SilverButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // Same flow as GoldButton, with the silver challenge.
            MultiplayerState.singlePlayerGameAction = () =>
            {
                AMPWFHandler.OnSilverSingleChallenger(AMPWFManager.Instance.categoryToShowChallenges);
                ScreenControl.Instance.chooseAvatarWindowControl.Hide();
            };
            ScreenControl.Instance.chooseAvatarWindowControl.Show(ConfigurationManager.GetCategory(AMPWFManager.Instance.categoryToShowChallenges), singlePlayer: true, topLineString: "SILVER CHALLENGE");
            challengeModeScreenControl.SetRefreshFlags();
            Hide();
        }

        public void BronzeButton()
        {
            AudioManager.Instance.Play(Sound.Button);
            // Same flow as GoldButton, with the bronze challenge.
            MultiplayerState.singlePlayerGameAction = () =>
            {
                AMPWFHandler.OnBronzeSingleChallenger(AMPWFManager.Instance.categoryToShowChallenges);
                ScreenControl.Instance.chooseAvatarWindowControl.Hide();
            };
            ScreenControl.Instance.chooseAvatarWindowControl.Show(ConfigurationManager.GetCategory(AMPWFManager.Instance.categoryToShowChallenges), singlePlayer: true, topLineString: "BRONZE CHALLENGE");
            challengeModeScreenControl.SetRefreshFlags();
            Hide();
        }

        public override void Hide()
        {
            base.Hide();
            // The reward panel is outside the base window's Hide, so it is hidden separately.
            rewardPanel.Hide();
        }
    }
}
