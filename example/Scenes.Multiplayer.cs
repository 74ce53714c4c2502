using UnityEngine;
using ValvitixGhost;

namespace Example
{
    public static partial class Scenes
    {
        static void MultiplayerMenu(GameObject root)
        {
            // The "ranking ended" popups on LevelsMap: one for a reward won, one for none. They are
            // built active (still Closed) so that their Start, which subscribes, runs.
            var reward = RankingEndedPopup(root, "RankingEndedReward");
            reward.stateWithAnyRewardAvailable = true;
            RankingEndedPopup(root, "RankingEndedNoReward");
            // The reward popup's button collects the rewards won and closes it.
            SceneButton(reward.gameObject, "CollectRewardsButton", AMPWF.RewardManager.CollectRewards).AddComponent<MenuBackCommand>();

            // The currency menus opened over the choose-avatar window can bring it back.
            foreach (string name in new[] { CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName })
            {
                MenuButton<ReopenAMPWFChooseAvatarScreen>(MenuOf(root, name), name + "Reopen");
            }
        }

        static void MultiplayerGame(GameObject root)
        {
            // As the scene's inspector sets it for a plain level: it races the level's shipped ghost
            // (challenges and battles set their own flags when the game scene comes up).
            var ghosts = Child<GhostManager>(root, "GhostManager");
            ghosts.recordOnStart = true;
            ghosts.playOnStart = true;
            ghosts.loadGhostAssetOnStart = true;
            // The rate popup opened over the result window closes, then brings it back.
            MenuButton<MenuBackCommand>(MenuOf(root, "RatePopup"), "RatePopupReopen").AddComponent<ReopenAMPWFResultWindowScreen>();
        }

        static GameObject MenuOf(GameObject root, string name)
        {
            return root.transform.Find("MenuManager").Find(name).gameObject;
        }

        static ShowPopupAfterMultiplayerRankingReset RankingEndedPopup(GameObject root, string name)
        {
            var popup = Menu(root, name, true);
            popup.SetActive(true);
            return popup.AddComponent<ShowPopupAfterMultiplayerRankingReset>();
        }
    }
}
