using UnityEngine.UI;

namespace AMPWF.LoadingScreen
{
    /// <summary>
    /// Shown while AMPWF waits for the server; touches are off meanwhile, in AMPWF and in the game.
    /// </summary>
    public class LoadingWindowControl : WindowControl
    {
        public Text loadingText;

        public void Show(string id, string text)
        {
            Init();
            Show();
            loadingText.text = text;
            if (MultiplayerState.touchesEnabled)
            {
                MultiplayerState.touchesEnabled = false;
                AMPWFHandler.OnDisableTouchesInGame();
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (!MultiplayerState.touchesEnabled)
            {
                MultiplayerState.touchesEnabled = true;
                AMPWFHandler.OnEnableTouchesInGame();
            }
        }
    }
}
