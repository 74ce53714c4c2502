namespace AMPWF.ResultWindow
{
    public class ResultWindowControl : WindowControl
    {
        public ResultWindowView resultWindowView;

        public void Show(TruckerResult result)
        {
            Init();
            if (Show())
            {
                resultWindowView.ResumeAndShow();
                resultWindowView.Show(result);
            }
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
