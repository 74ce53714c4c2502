using UnityEngine;
using ValvitixGhost;

namespace Example
{
    public static partial class Scenes
    {
        static void MultiplayerMenu(GameObject root)
        {
            // The "ranking ended" popups on LevelsMap: one for a reward won, one for none.
            Menu(root, "RankingEndedReward", true).AddComponent<ShowPopupAfterMultiplayerRankingReset>().stateWithAnyRewardAvailable = true;
            Menu(root, "RankingEndedNoReward", true).AddComponent<ShowPopupAfterMultiplayerRankingReset>();
            MultiplayerButtons(root);
        }

        static void MultiplayerGame(GameObject root)
        {
            new GameObject("GhostManager").AddComponent<GhostManager>().transform.SetParent(root.transform);
            MultiplayerButtons(root);
        }

        /// <summary>
        /// The buttons that leave a menu shown over an AMPWF window and bring that window back.
        /// </summary>
        static void MultiplayerButtons(GameObject root)
        {
            var menu = Menu(root, "AMPWFOverlay", true);
            MenuButton<ReopenAMPWFChooseAvatarScreen>(menu, "ReopenChooseAvatar");
            MenuButton<ReopenAMPWFResultWindowScreen>(menu, "ReopenResultWindow");
            MenuButton<MenuBackCommand>(menu, "AMPWFBack");
        }
    }
}
