namespace AMPWF
{
    public class AMPWFManager
    {
        public static readonly AMPWFManager Instance = new AMPWFManager();

        string category;

        /// <summary>
        /// Set by the map's challenge screen; until then, the category of the level the game's settings hold.
        /// </summary>
        public string categoryToShowChallenges
        {
            get { return category ?? Settings.GameSettings.Instance.levelSettings.GameMode + "_" + Settings.GameSettings.Instance.levelSettings.LevelName; }
            set { category = value; }
        }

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
