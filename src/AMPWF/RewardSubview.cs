/*
 * Shows or hides a text line of gold, silver and bronze times to beat for a category, each asked
 * from the game by tier name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    /// <summary>
    /// The gold, silver and bronze challenges' times to beat.
    /// </summary>
    public class RewardSubview : MonoBehaviour
    {
        public void Show(string category)
        {
            gameObject.SetActive(true);
            // Asks with difficulty "GOLD CHALLENGE" and so on; without a listener each tier shows
            // only its label.
            GetComponent<Text>().text = string.Join(", ", new[] { "GOLD", "SILVER", "BRONZE" }
                .Select(c => c + " " + AMPWFHandler.OnGetChallengeTimeToBeat(category, c + " CHALLENGE")));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
