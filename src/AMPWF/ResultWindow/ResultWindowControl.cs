namespace AMPWF.ResultWindow
{
    public class ResultWindowControl : WindowControl
    {
        public ResultWindowView resultWindowView;
        string category;

        /// <summary>
        /// A lost challenge also shows the upgrade proposition.
        /// </summary>
        public void Show(TruckerResult result)
        {
            Init();
            if (Show())
            {
                category = result.category;
                resultWindowView.Show(result);
                if (result.roundWinner == Result.Winner.Opponent)
                {
                    AMPWFHandler.OnUpgradePopupShown();
                }
            }
        }

        /// <summary>
        /// The upgrade proposition's button: the game goes to the menu to upgrade.
        /// </summary>
        public void UpgradeButton()
        {
            Hide();
            AMPWFHandler.OnUpgradeButtonPressed(category);
        }

        public void RematchButton()
        {
            Hide();
            AMPWFHandler.OnSingleResultScreenRetryButton();
        }

        public void ContinueButton()
        {
            Hide();
            AMPWFHandler.OnSingleResultScreenContinueButton();
        }
    }
}
