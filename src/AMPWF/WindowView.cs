using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// May decide whether its window takes full control; hides for a while under a menu.
    /// </summary>
    public class WindowView : MonoBehaviour
    {
        public enum DoesOverrideWindowControlTakingControl
        {
            NoOverride,
            TakesControl,
        }

        public DoesOverrideWindowControlTakingControl doesOverrideWindowControlTakingControl;

        int pauses;
        bool shownWhenPaused;

        public void PauseAndHide()
        {
            // A shown window starts a new pause; hiding it again while paused adds one to resume.
            if (gameObject.activeInHierarchy || pauses == 0)
            {
                shownWhenPaused = gameObject.activeInHierarchy;
                pauses = 0;
            }
            pauses++;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Brings back a window that was shown when PauseAndHide first hid it, once each
        /// PauseAndHide since then has had its ResumeAndShow.
        /// </summary>
        public void ResumeAndShow()
        {
            if (pauses > 0 && --pauses == 0 && shownWhenPaused)
            {
                gameObject.SetActive(true);
            }
        }

        protected void ShowChild(string name, bool active)
        {
            transform.Find(name).gameObject.SetActive(active);
        }

        protected void SetText(string name, string text)
        {
            transform.Find(name).GetComponent<UnityEngine.UI.Text>().text = text;
        }
    }
}
