/*
 * Shows and hides a window through its GameObject's active state; Show refuses when this window
 * and another shown one both take full control, and Hide raises Hidden after deactivating.
 */
using System;
using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// Shown (registered) while its GameObject is active. Taking full control is refused while
    /// another shown window takes it.
    /// </summary>
    public class WindowControl : MonoBehaviour
    {
        public bool takesFullControl = true;
        public event Action Hidden;

        protected bool isInitialized { get; set; }
        protected bool isTakingFullControl { get; set; }

        protected bool isRegistered
        {
            get { return gameObject.activeInHierarchy; }
        }

        protected void Init()
        {
            // isTakingFullControl stays false until Init copies takesFullControl, so an
            // uninitialized window neither blocks nor is blocked.
            isTakingFullControl = takesFullControl;
        }

        protected bool Show()
        {
            // Without includeInactive, GetComponentsInChildren returns only active windows, so
            // hidden ones never block.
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
            if (Hidden != null) Hidden();
        }
    }
}
