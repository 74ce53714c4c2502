/*
 * A message popup with OK and an optional back button; each hides the window, then runs the action
 * stored for it.
 */
using System;
using UnityEngine.UI;

namespace AMPWF
{
    public class PopupWindowControl : WindowControl
    {
        public Text messageText, okLabel, backLabel;
        Action ok, back;

        public void Show(string key, string text)
        {
            // The key is not used; this popup has only OK, with no action.
            Show(text, null, null, "OK", null);
        }

        public void Show(string text, Action ok, Action back, string okLabel, string backLabel)
        {
            Init();
            Show();
            messageText.text = text;
            this.ok = ok;
            this.back = back;
            this.okLabel.text = okLabel;
            this.backLabel.text = backLabel;
            this.backLabel.gameObject.SetActive(backLabel != null);
        }

        public void AskForConfirmation(string question, Action onConfirm)
        {
            Show(question, onConfirm, null, "YES", "NO");
        }

        public void OkButton()
        {
            // Hiding first lets the action open this popup again without this press hiding it.
            Hide();
            if (ok != null) ok();
        }

        public void BackButton()
        {
            Hide();
            if (back != null) back();
        }
    }
}
