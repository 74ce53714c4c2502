/*
 * Shows the battle window as text, with one of four panels visible at a time (battle list,
 * highscores, no-connection notice, new-battle popup) and the request-error child toggled apart
 * from them. Cancel buttons hand the listed battle to the BattleWindowControl on the same
 * GameObject.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    /// <summary>
    /// On the battle window's GameObject; children "Battles" and "Highscores" (Texts),
    /// "NoConnection", "NewBattlePopup", "RequestError".
    /// </summary>
    public class BattleWindowView : WindowView
    {
        public GameObject missionLabel;
        public Text missionText;

        /// <summary>
        /// The state's name must equal a panel child's name to show it; any other name hides all
        /// four panels.
        /// </summary>
        public void SetState(BattleWindowControl.WindowState state)
        {
            missionText.text = state.ToString().ToUpper();
            ShowOnly(state.ToString());
        }

        public void UpdateBattles(Battle[] battles)
        {
            ShowOnly("Battles");
            // Numbers start at 1, so the second battle reads "2. <battle>", matching the argument
            // CancelBattleButton takes.
            SetText("Battles", battles.Length == 0 ? "NO BATTLES" : string.Join("\n", battles.Select((b, i) => (i + 1) + ". " + b)));
        }

        public void UpdateHighscores(Ranking[] rankings)
        {
            ShowOnly("Highscores");
            SetText("Highscores", string.Join("\n", rankings.Select(r => r.ToString())));
        }

        public void ShowError()
        {
            ShowOnly("NoConnection");
        }

        public void ShowStartNewBattlePopup()
        {
            ShowOnly("NewBattlePopup");
        }

        public void DisplayError(bool enabled)
        {
            ShowChild("RequestError", enabled);
        }

        /// <summary>
        /// The cancel button of the listed battle number (from 1); the list shows PlayerProfile.currentBattles.
        /// </summary>
        public void CancelBattleButton(int number)
        {
            // A number outside 1 to currentBattles.Length throws.
            GetComponent<BattleWindowControl>().CancelBattleClicked(PlayerProfile.currentBattles[number - 1]);
        }

        void ShowOnly(string name)
        {
            foreach (var child in new[] { "Battles", "Highscores", "NoConnection", "NewBattlePopup" })
            {
                ShowChild(child, child == name);
            }
        }
    }
}
