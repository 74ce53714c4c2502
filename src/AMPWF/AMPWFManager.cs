namespace AMPWF
{
    public class AMPWFManager
    {
        public static readonly AMPWFManager Instance = new AMPWFManager();

        public string categoryToShowChallenges;

        public FBHandler fbHandler
        {
            get { return Client.Instance.fbHandler; }
        }

        /// <summary>
        /// The no-connection popup's "Retry"; its "CloseMP" closes multiplayer.
        /// </summary>
        public void LoadingPopupOkButton()
        {
            ScreenControl.Instance.battleWindowControl.RefreshBattles();
        }

        /// <summary>
        /// Multiplayer closes: back to the map screen.
        /// </summary>
        public void LoadingPopupBackButton()
        {
            ScreenControl.Instance.HideAllWindows();
            AMPWFHandler.OnBackToMapScreen();
        }
    }
}
