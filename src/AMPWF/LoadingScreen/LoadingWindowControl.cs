using UnityEngine.UI;

namespace AMPWF.LoadingScreen
{
    /// <summary>
    /// Shown while AMPWF waits for the server; touches are off meanwhile.
    /// </summary>
    public class LoadingWindowControl : WindowControl
    {
        public Text loadingText;

        public void Show(string id, string text)
        {
            Init();
            Show();
            loadingText.text = text;
            MultiplayerState.touchesEnabled = false;
        }

        public override void Hide()
        {
            base.Hide();
            MultiplayerState.touchesEnabled = true;
        }
    }
}
