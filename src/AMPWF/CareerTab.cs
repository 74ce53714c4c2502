using System;
using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// A ranking tab of the challenge screen; its "Selected" child shows it is the active one.
    /// </summary>
    public class CareerTab : MonoBehaviour
    {
        Action onClick;

        public void Init(Action onClick)
        {
            this.onClick = onClick;
        }

        public void Click()
        {
            onClick();
        }

        public void SetActive(bool active)
        {
            transform.Find("Selected").gameObject.SetActive(active);
        }
    }
}
