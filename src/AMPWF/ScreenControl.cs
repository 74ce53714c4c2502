using AMPWF.LoadingScreen;
using AMPWF.ResultWindow;

namespace AMPWF
{
    public class ScreenControl : AMPWFSingleton<ScreenControl>
    {
        public BattleWindowControl battleWindowControl;
        public CareerWindowControl careerWindowControl;
        public BuyRetriesWindowControl buyRetriesWindowControl;
        public ChooseAvatarWindowControl chooseAvatarWindowControl;
        public ResultWindowControl resultWindowControl;
        public PopupWindowControl popupWindowControl;
        public LoadingWindowControl loadingWindowControl;

        /// <summary>
        /// Windows start hidden. Closing the battle screen hands back to the game.
        /// </summary>
        void Start()
        {
            HideAllWindows();
            battleWindowControl.Hidden += AMPWFHandler.BackFromBattleScreen;
        }

        public void ShowChallengeScreen(string category)
        {
            careerWindowControl.challengeModeScreenControl.Show(category);
        }

        public static bool IsAnyWindowActive()
        {
            return Instance.GetComponentsInChildren<WindowControl>().Length > 0;
        }

        public void HideAllWindows()
        {
            foreach (var window in GetComponentsInChildren<WindowControl>())
            {
                window.Hide();
            }
        }
    }
}
