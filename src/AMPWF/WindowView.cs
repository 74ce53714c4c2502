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

        public void PauseAndHide()
        {
            gameObject.SetActive(false);
        }

        public void ResumeAndShow()
        {
            gameObject.SetActive(true);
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
