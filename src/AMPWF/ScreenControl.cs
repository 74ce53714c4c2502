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
        /// One screen for the whole run, kept across scene loads like the career window's
        /// ChallengeModeScreenControl holder.
        /// </summary>
        void Awake()
        {
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Windows start hidden; the battle window is initialized, so its buttons work before a
        /// first Show. Closing the battle screen hands back to the game.
        /// </summary>
        void Start()
        {
            HideAllWindows();
            battleWindowControl.Init();
            battleWindowControl.Hidden += AMPWFHandler.BackFromBattleScreen;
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
