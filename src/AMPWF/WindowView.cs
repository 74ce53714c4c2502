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

        bool paused;

        public void PauseAndHide()
        {
            paused = gameObject.activeInHierarchy;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Brings back only a window that PauseAndHide hid while it was shown.
        /// </summary>
        public void ResumeAndShow()
        {
            if (paused)
            {
                gameObject.SetActive(true);
            }
            paused = false;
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
