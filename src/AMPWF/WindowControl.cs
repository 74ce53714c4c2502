using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// Base of the AMPWF windows: shown (registered) while its GameObject is active. A window
    /// taking full control is refused while another such window is shown.
    /// </summary>
    public class WindowControl : MonoBehaviour
    {
        public bool takesFullControl = true;

        protected bool isInitialized { get; set; }
        protected bool isTakingFullControl { get; set; }

        protected bool isRegistered
        {
            get { return gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Starts from the window's own control setting, which a view may then override.
        /// </summary>
        protected void Init()
        {
            isTakingFullControl = takesFullControl;
        }

        protected bool Show()
        {
            foreach (var window in ScreenControl.Instance.GetComponentsInChildren<WindowControl>())
            {
                if (isTakingFullControl && window != this && window.isTakingFullControl)
                {
                    return false;
                }
            }
            gameObject.SetActive(true);
            return true;
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
