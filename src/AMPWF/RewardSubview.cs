using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    /// <summary>
    /// The challenge screen's panel of the gold, silver and bronze challenges, with each one's time
    /// to beat on this object's Text.
    /// </summary>
    public class RewardSubview : MonoBehaviour
    {
        public void Show(string category)
        {
            gameObject.SetActive(true);
            GetComponent<Text>().text = string.Join(", ", new[] { "GOLD", "SILVER", "BRONZE" }
                .Select(c => c + " " + AMPWFHandler.OnGetChallengeTimeToBeat(category, c + " CHALLENGE")));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
